/*
 * Computes spawn positions for a grid of projectiles, where each row has its own shot count and
 * horizontal spacing and rows are stacked by ySpreadPerRow. GeneratePattern sizes its array with
 * GetTotalProjectiles, then fills it row by row and column by column, using GetOffset to center
 * each axis on the transform's position.
 */
using UnityEngine;

[System.Serializable]
public struct AttackSpread
{
    public float ySpreadPerRow;
    public AtttackSpreadRow[] rows;

    public float GetOffset(int max, float spread, int index)
    {
        // Centers the slots on zero. For max 3, spread 2 and index 0 to 2, start is -3 and half a
        // spread is 1, so the offsets are -2, 0 and 2.
        float start = (max * spread / 2) * -1;
        float valueToAdd = (index * spread);
        float spreadStart = spread / 2;

        return start + valueToAdd + spreadStart;
    }

    public Vector3[] GeneratePattern(Vector3 worldPosition, Transform transform)
    {
        Vector3 origin = transform.position;
        Vector3[] positions = new Vector3[GetTotalProjectiles()];
        int index = 0;
        for(int row = 0; row < rows.Length; row++)
        {
            for (int column = 0; column < rows[row].shots; column++)
            {
                Vector3 xOffset = transform.right * GetOffset(rows[row].shots, rows[row].xSpreadBetweenShots, column);
                Vector3 yOffset = transform.up * GetOffset(rows.Length, ySpreadPerRow, row);
                positions[index] = origin + xOffset + yOffset;
                index++;
            }
        }
        return positions;
    }

    public int GetTotalProjectiles()
    {
        int rowsCount = rows.Length;
        int total = 0;
        for(int i = 0; i < rowsCount; i++)
        {
            total += rows[i].shots;
        }
        return total;
    }
}
