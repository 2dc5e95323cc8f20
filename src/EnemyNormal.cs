/*
 * Each frame runs the shared state update, then calls CosOfPlayerChangeForward.
 */
using UnityEngine;

public class EnemyNormal : EnemyCtr
{
    void Update()
    {
        StateUpdate();
        CosOfPlayerChangeForward();
    }
    
}
