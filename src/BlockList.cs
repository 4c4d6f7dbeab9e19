/*
 * Counts, per row and per column, how many blockers are registered. A line stays blocked while its
 * count is above zero, so each set-true needs its own matching set-false before the line is free.
 */
using UnityEngine;

/// <summary>
/// This class will contain in itself how many blocks prohibit player from moving in concrete row or column.
/// </summary>
public class BlockList
{
    private int[,] blockLst;
    private static int ROW_ROW = 0;
    private static int COL_ROW = 1;

    public BlockList (int colsCnt, int rowCnt)
    {
        // One table is sized to the larger side: entry [i,0] counts row i and entry [i,1] counts
        // column i. With 4 columns and 6 rows, the column entries 4 and 5 stay 0.
        blockLst = new int[Mathf.Max(colsCnt, rowCnt), 2];
        for (int i = 0; i < blockLst.GetLength(0); ++i)
        {
            for (int j = 0; j < 2; ++j)
            {
                blockLst[i, j] = 0;
            }
        }
    }

    public bool IsRowBlocked (int row)
    {
        return IsElementBlocked(row);
    }

    public bool IsColBlocked (int col)
    {
        return IsElementBlocked(col, false);
    }

    private bool IsElementBlocked(int pos, bool isElementRow = true)
    {
        // Indexes outside the table count as unblocked.
        if (pos < 0 || pos >= blockLst.GetLength(0))
        {
            return false;
        }
        else
        {
            int arrIndex = (isElementRow) ? ROW_ROW : COL_ROW;
            return blockLst[pos, arrIndex] > 0;
        }
    }

    public void SetRowBlockedStatus (int row, bool status)
    {
        SetElementBlockedStatus(row, status);
    }

    public void SetColBlockedStatus (int col, bool status)
    {
        SetElementBlockedStatus(col, status, false);
    }

    private void SetElementBlockedStatus(int pos, bool status, bool isElementRow = true)
    {
        int arrIndex = (isElementRow) ? ROW_ROW : COL_ROW;
        // True adds one, and false removes one but never goes below zero. For example, two enemies
        // in row 3 give a count of 2, and one leaving gives 1, so the row is still blocked. An
        // index outside the table throws here.
        blockLst[pos, arrIndex] += (status) ? 1 : (blockLst[pos, arrIndex] > 0) ? -1 : 0;
    }
}
