/*
 * Wraps a grid of buttons around a scrolling panel and eases the panel toward the cell nearest a
 * centre marker. Start packs the flat list into a rows-by-columns matrix and measures the cell
 * spacing. Each Update moves any button past a border by one full grid span and records row and
 * column offsets from the centre. It then lerps the panel so the nearest cell's anchored position
 * reaches the origin.
 */
using UnityEngine;
using UnityEngine.UI;

public class verticalSnap2 : MonoBehaviour
{
    public RectTransform panel;
    public RectTransform center;
    public float force;
    public RectTransform[] bttnsV2;
    /// <summary>
    /// Indexed [row, column]; stays null unless bttnsV2 holds exactly MatrixRows × MatrixColumns
    /// entries.
    /// </summary>
    public RectTransform[,] bttnsMatrix;
    public int borderWidth;
    private float[] distRepositionWidth;
    private int bttnDistanceWidth;
    public int borderHeight;
    private float[] distRepositionHeight;
    private int bttnDistanceHeight;
    private int minButtonsNumHeight;
    /// <summary>
    /// The defaults of 4 columns by 3 rows expect 12 buttons.
    /// </summary>
    public int MatrixColumns = 4;
    public int MatrixRows = 3;
    private int minButtonsNumWidth;

    void Start()
    {
        borderWidth = Screen.width;
        borderHeight = (int)(Screen.height * 0.55f);
        distRepositionWidth = new float[MatrixColumns];
        distRepositionHeight = new float[MatrixRows];
        ////////////////////////////////MATRIX////////////////////////////////
        if (bttnsV2.Length == (MatrixRows * MatrixColumns))
        {
            bttnsMatrix = new RectTransform[MatrixRows, MatrixColumns];
            for (int i = 0; i < MatrixColumns; i++)
            {
                for (int j = 0; j < MatrixRows; j++)
                {
                    // The index j + i × rows walks the list column by column: with 3 rows, element
                    // 4 lands at row 1, column 1. Null entries leave empty cells.
                    if (bttnsV2[j + i * MatrixRows] != null)
                    {
                        bttnsMatrix[j, i] = bttnsV2[j + i * MatrixRows];
                    }
                }
            }
            // Spacing comes from the diagonal pair [1,1] and [0,0], so both cells must be filled;
            // (0,0) and (200,-180) give a width of 200 and a height of 180.
            bttnDistanceHeight = (int)Mathf.Abs(bttnsMatrix[1, 1].anchoredPosition.y - bttnsMatrix[0, 0].anchoredPosition.y);
            bttnDistanceWidth = (int)Mathf.Abs(bttnsMatrix[1, 1].anchoredPosition.x - bttnsMatrix[0, 0].anchoredPosition.x);
        }
    }

    void Update()
    {
        for (int i = 0; i < MatrixRows; i++)
        {
            for (int j = 0; j < MatrixColumns; j++)
            {
                if (bttnsMatrix[i, j] != null)
                {
                    // Each column slot is overwritten for every row, so after the loops it holds
                    // the offset of the last filled row; each row's height slot likewise keeps the
                    // last filled column.
                    distRepositionWidth[j] = center.position.x - bttnsMatrix[i, j].position.x;
                    // A button more than borderWidth left of the centre jumps right by columns ×
                    // spacing, for example 4 × 200 = 800, and reappears on the far side.
                    if (distRepositionWidth[j] > borderWidth)
                    {
                        Vector2 curPos = bttnsMatrix[i, j].anchoredPosition;
                        Vector2 newAnchoredPos = new Vector2(curPos.x + (MatrixColumns * bttnDistanceWidth), curPos.y);
                        bttnsMatrix[i, j].anchoredPosition = newAnchoredPos;
                    }
                    if (distRepositionWidth[j] < -borderWidth)
                    {
                        Vector2 curPos = bttnsMatrix[i, j].anchoredPosition;
                        Vector2 newAnchoredPos = new Vector2(curPos.x - (MatrixColumns * bttnDistanceWidth), curPos.y);
                        bttnsMatrix[i, j].anchoredPosition = newAnchoredPos;
                    }
                    //y
                    distRepositionHeight[i] = center.position.y - bttnsMatrix[i, j].position.y;
                    // Vertically, a button more than borderHeight below the centre moves up by
                    // rows × spacing, and the reverse moves it down.
                    if (distRepositionHeight[i] > borderHeight)
                    {
                        Vector2 curPos = bttnsMatrix[i, j].anchoredPosition;
                        Vector2 newAnchoredPos = new Vector2(curPos.x, curPos.y + (MatrixRows * bttnDistanceHeight));
                        bttnsMatrix[i, j].anchoredPosition = newAnchoredPos;
                    }
                    if (distRepositionHeight[i] < -borderHeight)
                    {
                        Vector2 curPos = bttnsMatrix[i, j].anchoredPosition;
                        Vector2 newAnchoredPos = new Vector2(curPos.x, curPos.y - (MatrixRows * bttnDistanceHeight));
                        bttnsMatrix[i, j].anchoredPosition = newAnchoredPos;
                    }
                }
            }
        }
        // Each search starts at a border value; if every offset exceeds it, no index matches below
        // and the previous frame's choice stays.
        float minHeightDistance = borderWidth;
        float minWidthDistance = borderHeight;
        ///Y
        for (int i = 0; i < MatrixRows; i++)
        {
            float tempCompare = Mathf.Abs(distRepositionHeight[i]);
            // With <= here, and the index loops also keeping the last match, a tie goes to the
            // highest index.
            if (tempCompare <= minHeightDistance)
            {
                minHeightDistance = tempCompare;
            }
        }
        for (int i = 0; i < MatrixColumns; i++)
        {
            float tempCompare = Mathf.Abs(distRepositionWidth[i]);
            if (tempCompare <= minWidthDistance)
            {
                minWidthDistance = tempCompare;
            }
        }
        for (int j = 0; j < MatrixRows; j++)
        {
            if (minHeightDistance == Mathf.Abs(distRepositionHeight[j]))
            {
                minButtonsNumHeight = j;
            }

        }
        //busca el minimo
        for (int j = 0; j < MatrixColumns; j++)
        {
            if (minWidthDistance == Mathf.Abs(distRepositionWidth[j]))
            {
                minButtonsNumWidth = j;
            }
        }
        // An empty chosen cell falls back to the nearest filled cell on its left in the same row;
        // left of the first column comes the last, as the grid wraps.
        if (bttnsMatrix[minButtonsNumHeight, minButtonsNumWidth] != null)
        {
            // Negating the cell's anchored position pulls the panel so the cell sits at its
            // origin; a cell at (200,-180) sends the panel toward (-200,180).
            LearpToBttn2D(-bttnsMatrix[minButtonsNumHeight, minButtonsNumWidth].anchoredPosition.x, -(bttnsMatrix[minButtonsNumHeight, minButtonsNumWidth].anchoredPosition.y));
        }
        else
        {
            int left = minButtonsNumWidth;
            do
            {
                // With 4 columns starting at column 0, the loop checks columns 3, 2, 1 and then
                // stops back at 0 after a full turn.
                left = (left + MatrixColumns - 1) % MatrixColumns;
            } while (bttnsMatrix[minButtonsNumHeight, left] == null && left != minButtonsNumWidth);
            LearpToBttn2D(-bttnsMatrix[minButtonsNumHeight, left].anchoredPosition.x, -(bttnsMatrix[minButtonsNumHeight, left].anchoredPosition.y));

        }
    }
    void LearpToBttn2D(float positionX, float positionY)
    {
        // No easing happens while at least one touch is active.
        if (Input.touchCount >= 1)
        {
            return;
        }
        else
        {
            // Each frame covers deltaTime × force of the remaining gap: force 10 at 60 fps moves
            // about 17% closer. A product of 1 or more snaps straight to the target, since Lerp
            // clamps t.
            float newX = Mathf.Lerp(panel.anchoredPosition.x, positionX, Time.deltaTime * force);
            float newY = Mathf.Lerp(panel.anchoredPosition.y, positionY, Time.deltaTime * force);
            Vector2 newPosition = new Vector2(newX, newY);
            panel.anchoredPosition = newPosition;
        }
    }
}
