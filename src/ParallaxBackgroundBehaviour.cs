/*
 * Tiles a grid of background images behind a moving UI rect and recycles them as it scrolls. The
 * rect's anchored position, divided by factor and negated, sets this object's position. Every
 * whole screen the object moves, the row or column on one edge is moved to the opposite edge and
 * the grid references are rotated to match, so a fixed set of tiles covers an endless plane. When
 * the screen size changes, the tiles are resized and re-laid out and the moved distance starts
 * again at zero.
 */
using UnityEngine;

public class ParallaxBackgroundBehaviour : MonoBehaviour {

    public RectTransform moverect;

    public float factor;

    public RectTransform[] BackgroundV2;

    public int MaxRows, MaxColumns;

    public Vector2 screenfactor;

    /// <summary>
    /// Indexed [row, column] and filled from BackgroundV2; the Scroll methods reorder it so index 0
    /// is always the leftmost column and the top row.
    /// </summary>
    private RectTransform[,] Background;
    private Vector2 screen, screenrelative, InitialPosic, NewPosic;
    private Vector3 Posic;
    /// <summary>
    /// Whole screens already handled on x and y. AdjustBackground moves these counts toward
    /// TrasladeTemp.
    /// </summary>
    private int[] Traslade = new int[2];
    private int[] TrasladeTemp = new int[2];

    // Use this for initialization
    void Start()
    {

       screen.x = 0;
        screen.y = 0;
        Traslade[0] = 0;
        Traslade[1] = 0;
        GenerateMatrix();
    }

    // Update is called once per frame
	void Update ()
	{
        if (screen.x != Screen.width || screen.y != Screen.height)
       {
            screen.x = Screen.width;
            screen.y = Screen.height;
            ResizeBackgound(screen.x, screen.y);
       }
        MoveToActual();
        CheckValues();
        AdjustBackground();
    }

    void GenerateMatrix()
    {
        Background = new RectTransform[MaxRows, MaxColumns];
        // The grid is filled only when the array length equals rows times columns.
        if ((MaxRows * MaxColumns) == BackgroundV2.Length)
        {
            for (int i = 0; i < MaxColumns; i++)
            {
                for (int j = 0; j < MaxRows; j++)
                {
                    // BackgroundV2 is read column by column; e.g. with 3 rows, element 4 goes to
                    // row 1, column 1.
                    Background[j, i] = BackgroundV2[j + (i * (MaxRows))];
                }
            }
        }
    }

    void ResizeBackgound(float x_w, float y_h)
    {
        // Takes the current offset as the origin so that NewPosic starts at zero after a resize;
        // Traslade is reset below to match.
        InitialPosic = -moverect.anchoredPosition / factor;
        screenrelative.x = x_w * screenfactor.x;
        screenrelative.y = y_h * screenfactor.y;

        for (int i = 0; i < MaxColumns; i++)
        {
            for (int j = 0; j < MaxRows; j++)
            {
                // Columns go right from x 0. Rows go down from MaxRows minus MaxRows/2 tiles up,
                // using integer division; e.g. 3 rows at height 100 get y 200, 100 and 0.
                Vector2 vector = new Vector2(screenrelative.x * i, (screenrelative.y * (MaxRows - (MaxRows / 2) - j)));
                Background[j, i].anchoredPosition = vector;
                Background[j, i].sizeDelta = screenrelative;
            }
        }
        Traslade[0] = 0;
        Traslade[1] = 0;

    }
    void MoveToActual()
    {

        // The object moves opposite to moverect, scaled by 1/factor; e.g. an anchored x of -300
        // with factor 2 gives 150 before the origin is subtracted.
        NewPosic =  -moverect.anchoredPosition / factor - InitialPosic;
        Posic = new Vector3(NewPosic.x, NewPosic.y, 0);
        transform.position = Posic;
    }

    void CheckValues()
    {
        // Uses whole screen pixels, not tile size, and the cast truncates toward zero; e.g. x 2500
        // on a 1080-wide screen gives 2.
        TrasladeTemp[0] = (int)(NewPosic.x / screen.x);
        TrasladeTemp[1] = (int)(NewPosic.y / screen.y);

    }

    void AdjustBackground()
    {
        // One column is recycled for each screen crossed, so a large jump in one frame shifts
        // several times.
        if (TrasladeTemp[0] != Traslade[0])
        {
            if (TrasladeTemp[0] > Traslade[0])
            {
                int difference = Mathf.Abs(TrasladeTemp[0] - Traslade[0]);
                for (int i = 1; i <= difference; i++)
                {
                    // When x grows, the rightmost column is moved to the left edge.
                    ScrollLeft();
                    Traslade[0]++;
                }
            }
            else
            {
                int difference = Mathf.Abs(Traslade[0] - TrasladeTemp[0]);
                for (int i = 1; i <= difference; i++)
                {
                    ScrollRigth();
                    Traslade[0]--;
                }
            }
        }
        if (TrasladeTemp[1] != Traslade[1])
        {
            if (TrasladeTemp[1] > Traslade[1])
            {
                int difference = Mathf.Abs(TrasladeTemp[1] - Traslade[1]);
                for (int i = 1; i <= difference; i++)
                {
                    // When y grows, the top row is moved to the bottom.
                    ScrollDown();
                    Traslade[1]++;
                }
            }
            else
            {
                int difference = Mathf.Abs(Traslade[1] - TrasladeTemp[1]);
                for (int i = 1; i <= difference; i++)
                {
                    ScrollUp();
                    Traslade[1]--;
                }

            }
        }
    }

    /// <summary>
    /// Moves the last column one tile width left of column 0, then rotates each row's references
    /// right by one so that the moved tile becomes column 0. This needs at least two columns.
    /// </summary>
    void ScrollLeft()
    {
        RectTransform temp = new RectTransform();
        RectTransform temporal = new RectTransform();
        for (int i = 0; i < MaxRows; i++)
        {
            Vector2 vector = new Vector2(Background[i, 0].anchoredPosition.x - screenrelative.x, Background[i, MaxColumns - 1].anchoredPosition.y);
            Background[i, MaxColumns - 1].anchoredPosition = vector;
        }
        for (int i = 0; i < MaxRows; i++)
        {
            for (int j = 0; j < MaxColumns; j++)
            {
                // temp carries the displaced reference along the row; at the last column it holds
                // the old last tile, which goes into slot 0.
                if (j == 0)
                {
                    temp = Background[i, j + 1];
                    Background[i, j + 1] = Background[i, j];
                }
                else if (j == (MaxColumns - 1))
                {
                    Background[i, 0] = temp;
                }
                else
                {
                    temporal = temp;
                    temp = Background[i, j + 1];
                    Background[i, j + 1] = temporal;
                }
            }
        }
    }
    /// <summary>
    /// Mirror of ScrollLeft: column 0 goes one tile width right of the last column, and the
    /// references rotate left so it becomes the last column.
    /// </summary>
    void ScrollRigth()
    {
        RectTransform temp = new RectTransform();
        RectTransform temporal = new RectTransform();
        for (int i = 0; i < MaxRows; i++)
        {
            Vector2 vector = new Vector2(Background[i, MaxColumns - 1].anchoredPosition.x + screenrelative.x, Background[i, 0].anchoredPosition.y);
            Background[i, 0].anchoredPosition = vector;
        }
        for (int i = 0; i < MaxRows; i++)
        {
            for (int j = MaxColumns - 1; j >= 0; j--)
            {
                if (j == MaxColumns - 1)
                {
                    temp = Background[i, j - 1];
                    Background[i, j - 1] = Background[i, j];
                }
                else if (j == 0)
                {
                    Background[i, MaxColumns - 1] = temp;
                }
                else
                {
                    temporal = temp;
                    temp = Background[i, j - 1];
                    Background[i, j - 1] = temporal;
                }
            }
        }
    }

    /// <summary>
    /// Moves the bottom row one tile height above row 0, then rotates each column's references down
    /// by one so that the moved tiles become row 0.
    /// </summary>
    void ScrollUp()
    {
        RectTransform temp = new RectTransform();
        RectTransform temporal = new RectTransform();
        for (int i = 0; i < MaxColumns; i++)
        {
            Vector2 vector = new Vector2(Background[MaxRows - 1, i].anchoredPosition.x, Background[0, i].anchoredPosition.y + screenrelative.y);
            Background[MaxRows - 1, i].anchoredPosition = vector;
        }
        for (int i = 0; i < MaxColumns; i++)
        {
            for (int j = 0; j < MaxRows; j++)
            {
                if (j == 0)
                {
                    temp = Background[j + 1, i];
                    Background[j + 1, i] = Background[j, i];
                }
                else if (j == (MaxRows - 1))
                {
                    Background[0, i] = temp;
                }
                else
                {
                    temporal = temp;
                    temp = Background[j + 1, i];
                    Background[j + 1, i] = temporal;
                }
            }
        }
    }
    /// <summary>
    /// Mirror of ScrollUp: row 0 goes one tile height below the bottom row and becomes the last
    /// row.
    /// </summary>
    void ScrollDown()
    {
        RectTransform temp = new RectTransform();
        RectTransform temporal = new RectTransform();
        for (int i = 0; i < MaxColumns; i++)
        {
            Vector2 vector = new Vector2(Background[0, i].anchoredPosition.x, Background[MaxRows - 1, i].anchoredPosition.y - screenrelative.y);
            Background[0, i].anchoredPosition = vector;
        }
        for (int i = 0; i < MaxColumns; i++)
        {
            for (int j = MaxRows - 1; j >= 0; j--)
            {
                if (j == MaxRows - 1)
                {
                    temp = Background[j - 1, i];
                    Background[j - 1, i] = Background[j, i];
                }
                else if (j == 0)
                {
                    Background[MaxRows - 1, i] = temp;
                }
                else
                {
                    temporal = temp;
                    temp = Background[j - 1, i];
                    Background[j - 1, i] = temporal;
                }
            }
        }
    }
}
