/*
 * Builds the climbing level's floors upward, one per SpawnLine call, after InitStart has set the
 * wall positions and spawned the first batch. Each call adds either a half floor, which is a
 * single segment against one wall, or a full floor, which is two segments sharing one id and
 * linked to each other. It then places a revive card, or an enemy and a pickup, through the
 * GameControll object. lastLineID, theLastLineY and the pickup counters carry over between calls,
 * so floors must be spawned strictly in order.
 */
using System.Collections.Generic;
using UnityEngine;
public class LineGroup : MonoBehaviour
{
    public GameObject prefab;
    public GameObject halfPrefab;
    /// <summary>
    /// Keyed by floor id; a full floor stores only its left segment, and the right one is reached
    /// through anotherLine.
    /// </summary>
    public Dictionary<int, Line> lineDic = new Dictionary<int, Line>();
    Vector3 leftLinePOS;
    Vector3 RightLinePOS;
    public PlayerCtr player;
    public GameControll ctr;
    public float theLastLineY;
    public int lastLineID; //最后一条线的ID字段
    /// <summary>
    /// 1 when the previous floor was a half floor, so two half floors never follow each other.
    /// </summary>
    int halfLine;
    int catCanNum;
    int buildFloorNum;
    int buildGoldCoinNum;
    /// <summary>
    /// Kept from SpawnLine so that AddNewCan can place its pickup away from the enemy.
    /// </summary>
    int enemyPosX;

    public void InitStart()
    {
        theLastLineY = -9;
        Vector3 topRightPoint = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, 0));
        Vector3 bottomLeftPoint = Camera.main.ViewportToWorldPoint(Vector3.zero);
        leftLinePOS = new Vector3(bottomLeftPoint.x, 0, 0);
        ctr.wallLeftX = bottomLeftPoint.x;
        ctr.wallRightX = topRightPoint.x;
        RightLinePOS = new Vector3(topRightPoint.x, 0, 0);
        // Up to nine floors; a call adds nothing once the top floor is 50 units above the player.
        for (int i = 0; i < 9; i++)
        {
            SpawnLine();
        }
    }
    public void SpawnLine()
    {
        if (theLastLineY >= player.transform.position.y + 50)
        {
            return;
        }
        buildFloorNum++;

        // Floors are spaced by lineGridDelta from the starting height of -9; with a delta of 2,
        // the first floor sits at y = -7.
        this.leftLinePOS.y = this.theLastLineY + ctr.lineGridDelta;
        this.RightLinePOS.y = this.theLastLineY + ctr.lineGridDelta;

        // Crossing floor 16, 51, 100 or 150 clears the per-level live enemy counts, so each
        // band starts its enemy limits from zero; the new floor, half or full, takes the next id.
        if (this.lastLineID < 16 && this.lastLineID + 1 >= 16 ||
            this.lastLineID < 51 && this.lastLineID + 1 >= 51 ||
            this.lastLineID < 100 && this.lastLineID + 1 >= 100 ||
            this.lastLineID < 150 && this.lastLineID + 1 >= 150)
        {
            for (int i = 0; i < ctr.data.enemyLiveCountPerLv.Count; i++)
            {
                ctr.data.enemyLiveCountPerLv[i] = 0;
            }
        }

        // A half floor needs a 1-in-3 roll, an id above 5, a full previous floor and
        // data.catCanNum below 7. The revive-card floors are excluded, so those floors are always
        // full.
        if ((UnityEngine.Random.Range(0, 3) == 0) && this.lastLineID > 5 && this.halfLine != 1 && ctr.data.catCanNum < 7 && this.lastLineID + 1 != ctr.reviveCard1Floor && this.lastLineID + 1 != ctr.reviveCard2Floor)
        {
            this.halfLine = 1;
            // A half floor spawns no enemy, so its pickup must not dodge the last floor's.
            ctr.hasNewEnemy = false;
            Line newLine = GetNewLine(true);
            newLine.id = lastLineID + 1;
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                newLine.transform.localPosition = this.leftLinePOS;
                AddNewCan(newLine, -3, 0);
            }
            else
            {
                newLine.transform.localPosition = this.RightLinePOS;
                AddNewCan(newLine, 3, 0);
            }
            lastLineID = newLine.id;
            newLine.setUpEnds(this.leftLinePOS, this.RightLinePOS, 0, newLine.id, true);
            lineDic.Add(newLine.id, newLine);

        }
        else
        {
            this.halfLine = 0;
            Line line1 = GetNewLine();
            line1.id = this.lastLineID + 1;
            line1.ResetLine(line1.id);
            line1.transform.localPosition = leftLinePOS;
            line1.setUpEnds(this.leftLinePOS, this.RightLinePOS, 0, line1.id, false);

            Line line2 = GetNewLine();
            line2.transform.localPosition = this.RightLinePOS;
            line2.id = line1.id;
            line2.ResetLine(line2.id);

            line2.setUpEnds(this.leftLinePOS, this.RightLinePOS, 0, line2.id, false);


            lastLineID = line1.id;
            lineDic.Add(line1.id, line1);
            // A revive floor gets the card 1 to 3 units above it, and no enemy or pickup, but only
            // if the player holds no card yet.
            if (ctr.data.playerReviveCard < 1 && (line1.id == ctr.reviveCard1Floor || line1.id == ctr.reviveCard2Floor))
            {
                ctr.ReviveCardOn(new Vector3(UnityEngine.Random.Range(-3, 4), line1.transform.position.y + UnityEngine.Random.Range(1, 4)));
            }
            else
            {
                // Cleared before the spawn call, so AddNewCan sees true only if this floor's spawn
                // set it.
                ctr.hasNewEnemy = false;
                // enemyPosX falls in -2..2 because the integer Random.Range excludes its upper
                // bound.
                enemyPosX = UnityEngine.Random.Range(-2, 3);
                if (line1.id > 4)
                {
                    ctr.CauculateAiSpawn(line1, new Vector3(enemyPosX, line2.transform.position.y + 2));
                }
                AddNewCan(line2, -3, 4);
            }
            line1.anotherLine = line2;
            line2.anotherLine = line1;
        }
        theLastLineY = leftLinePOS.y;
    }

    /// <summary>
    /// Floors with an id below 4 return before any counter changes. Otherwise the first choice is a
    /// cat can: one is forced while fewer than 5 exist and more than 4 floors have been built this
    /// cycle. Failing that, a can has a 2-in-3 chance while fewer than 5 exist, then a gold coin is
    /// placed if fewer than 2 exist, and if none of these apply nothing is placed.
    /// </summary>
    void AddNewCan(Line nLine, int minX, int maxX)
    {
        if (nLine.id < 4)
        {
            return;
        }
        GameObject newCan = null;
        if (catCanNum < 5 && buildFloorNum > 4)
        {
            catCanNum += 1;
            newCan = GameObject.Instantiate(ctr.catCan);
        }
        else if (UnityEngine.Random.Range(0, 3) > 0 && catCanNum < 5)
        {
            catCanNum += 1;
            newCan = GameObject.Instantiate(ctr.catCan);
        }
        else if (buildGoldCoinNum < 2)
        {
            buildGoldCoinNum += 1;
            newCan = GameObject.Instantiate(ctr.goldCoin);
        }
        if (newCan != null)
        {
            ctr.catCanList.Add(newCan);
            if (ctr.hasNewEnemy)
            {
                float newX = 0;
                // An enemy near the centre (x of -1..1) pushes the pickup to x = 4 or -4.
                // Otherwise the pickup mirrors the enemy, so an enemy at x = 2 puts it at x = -2.
                if (enemyPosX > -2 && enemyPosX < 2)
                {
                    if (UnityEngine.Random.Range(0, 2) == 0)
                        newX = 4;
                    else
                        newX = -4;
                }
                else
                {
                    newX = -enemyPosX;
                }
                // The pickup is placed 1 to 4 units above the floor.
                newCan.transform.position = new Vector3(newX, nLine.transform.position.y + UnityEngine.Random.Range(1, 5));
            }
            else
            {
                newCan.transform.position = new Vector3(UnityEngine.Random.Range(minX, maxX), nLine.transform.position.y + UnityEngine.Random.Range(1, 5));
            }

            newCan.gameObject.SetActive(true);
        }
        // The counters restart every 10 floors, giving each cycle a new quota of 5 cans and 2
        // coins.
        if (buildFloorNum >= 10)
        {
            buildFloorNum = 0;
            catCanNum = 0;
            buildGoldCoinNum = 0;
        }
    }

    Line GetNewLine(bool isHalf = false)
    {
        Line line = null;
        if (isHalf)
        {
            line = Instantiate(halfPrefab).GetComponent<Line>();
        }
        else
        {
            line = Instantiate(prefab).GetComponent<Line>();
        }
        line.gameObject.SetActive(true);
        return line;
    }
}
