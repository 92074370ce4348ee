/// <summary>
/// Stores four integer edges that the constructor, the static Create factory and the property
/// setters assign without any check, so left may exceed right. A separate static helper turns a
/// positive index into spreadsheet-style column letters. The helper uses no rectangle state.
/// </summary>
class Rectangle2
    {
    private int left;
    private int top, bottom, right;


    public Rectangle2(int leftValue, int topValue,
    int rightValue, int bottomValue)
        {
        this.left = leftValue;
        this.right = rightValue;
        this.top = topValue;
        this.bottom = bottomValue;
        }

    public int Right
        {
        get
            {
            return right;
            }
        set
            {
            right = value;
            }
        }
    public int Top
        {
        get
            {
            return top;
            }
        set
            {
            top = value;
            }
        }
    public int Bottom
        {
        get
            {
            return bottom;
            }
        set
            {
            bottom = value;
            }
        }

    public int Left
        {
        get
            {
            return left;
            }
        set
            {
            left = value;
            }
        }

    public static Rectangle2 Create(int leftValue, int topValue,
    int rightValue, int bottomValue)
        {
        return new Rectangle2(leftValue, topValue, rightValue, bottomValue);
        }

    public static string ToColumnName(int index)
        {
        char[] result;
        int k;
        char[] c;
        int j;

        // Collects at most nine letters, least significant first; zero or negative input skips the
        // loop and yields an empty string.
        for (j = 0, c = new char[10]; index > 0 && j < 9; j++)
            {
            // Decrementing first makes 26 map to "Z" rather than "A@": for 28, 27%26=1 gives 'B',
            // then 1 becomes 0 giving 'A'.
            index--;
            c[j] = (char)(((int)(index % 26)) + 'A');
            index /= 26;
            }

        result = new char[j];
        // Reverses the collected letters, so 28 becomes "AB".
        for (k = 0; k < j; k++) result[j - k - 1] = c[k];

        return new string(result);
        }
    }
