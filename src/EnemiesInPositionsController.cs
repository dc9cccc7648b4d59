using System.Collections.Generic;
using UnityEngine;

// Script que controla cuantos enemigos hay en cada posisicion
// La posicion es un transform y el enemigo es un objeto que guarda el propio script de enemigo
// El objetivo es saber si hay posiciones vacias y que enemigos hay en cada posicion.
public class EnemiesInPositionsController : MonoBehaviour
{
    public static EnemiesInPositionsController current;

    public Transform targetPositionsRoot;

    [System.Serializable]
    public class EnemyInPosition
    {
        public Transform position;
        public Enemy enemy;
    }

    public List<EnemyInPosition> enemiesInPositions = new List<EnemyInPosition>();

    void Awake() {
        current = this;
    }

    void Start()
    {
        // One slot per direct child, in sibling order, all starting empty; before Start runs there
        // are no slots.
        for (int i = 0; i < targetPositionsRoot.childCount; i++)
        {
            EnemyInPosition enemyInPosition = new EnemyInPosition()
            {
                position = targetPositionsRoot.GetChild(i),
                enemy = null
            };
            enemiesInPositions.Add(enemyInPosition);
        }
    }

    public void RegisterEnemyToPosition(Transform position, Enemy enemy)
    {
        // Position must be a direct child of targetPositionsRoot, or no slot matches and the
        // assignment below fails. An occupied slot is simply overwritten.
        EnemyInPosition enemyInPosition = enemiesInPositions.Find(x => x.position == position);
        Debug.Log($"Registering enemy {enemy.name} to position index {enemiesInPositions.IndexOf(enemyInPosition)}");
        enemyInPosition.enemy = enemy;
    }

    public void CleanDeadEnemiesFromPositions()
    {
        for (int i = 0; i < enemiesInPositions.Count; i++)
        {
            // Unity's null check also treats a destroyed enemy as absent.
            if (enemiesInPositions[i].enemy == null) continue;
            if (enemiesInPositions[i].enemy.GetComponent<Enemy>() == null) continue;

            if (enemiesInPositions[i].enemy.GetComponent<Enemy>().isDead)
            {
                enemiesInPositions[i].enemy = null;
            }
        }
    }

    public List<Transform> GetEmptyPositions() {
        List<Transform> emptyPositions = new List<Transform>();

        for (int i = 0; i < enemiesInPositions.Count; i++) {
            // A dead enemy still holds its slot until CleanDeadEnemiesFromPositions runs.
            if (enemiesInPositions[i].enemy == null) {
                emptyPositions.Add(enemiesInPositions[i].position);
            }
        }

        return emptyPositions;
    }
}
