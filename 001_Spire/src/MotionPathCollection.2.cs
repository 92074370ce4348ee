/*
 * Keeps an ordered list of motion-path segments and converts it to and from two strings. One is a
 * path string of command letters, each followed by space-separated coordinates; the other is a
 * type string with one code letter per M, L or C segment. Parse walks the path command by command,
 * takes the next type code for each counted command, and has ParsePoints read the coordinates and
 * move the shared position past them. ToPathString and ToTypeCodes write the same formats back,
 * using invariant culture so the numbers parse the same way again.
 */
using System.Collections;
using System.Drawing;
using System.Globalization;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing.Animation;

internal partial class MotionPathCollection : IEnumerable
{
    /// <summary>
    /// Returns the index of the new segment, which equals the count before the call.
    /// </summary>
    public int Add(PathSegmentType type, PointF[] points, MotionPathPointsType pointsType, bool isRelative)
    {
        return Items.Add(new MotionPathSegment(type, points, pointsType, isRelative));
    }

    public int Count
    {
        get { return Items.Count; }
    }

    public void Insert(int index, PathSegmentType type, PointF[] points, MotionPathPointsType pointsType, bool isRelative)
    {
        Items.Insert(index, new MotionPathSegment(type, points, pointsType, isRelative));
    }

    public void Clear()
    {
        Items.Clear();
    }

    public void Remove(MotionPathSegment segment)
    {
        Items.Remove(segment);
    }

    public void RemoveAt(int index)
    {
        Items.RemoveAt(index);
    }

    public MotionPathSegment this[int index]
    {
        get { return (MotionPathSegment)Items[index]; }
    }

    public IEnumerator GetEnumerator()
    {
        return Items.GetEnumerator();
    }

    /// <summary>
    /// Reads the coordinates after the command at position and leaves position on the next command
    /// letter or at the end of the string. Close and End carry no points, so they return null after
    /// skipping the letter and any spaces. Example: for "M 0 0 L 1 2" starting at 0, it returns
    /// (0,0) and leaves position at 6, on the L.
    /// </summary>
    internal static PointF[] ParsePoints(string path, string pointTypes, ref int position)
    {
        char command = path[position];
        if (command == 'Z' || command == 'z' || command == 'E' || command == 'e')
        {
            position++;
            while (position + 1 < path.Length)
            {
                position++;
                if (path[position] != ' ')
                {
                    break;
                }
            }
            return null;
        }
        ArrayList points = new ArrayList();
        // Skips the command letter and the spaces up to the first digit or minus sign; running out
        // of text first throws, as with a lone "M".
        while (!char.IsDigit(path[position]) && path[position] != '-')
        {
            if (position + 1 >= path.Length)
            {
                throw new AppException(TextLineFormatCollection.b("", 6));
            }
            position++;
        }
        // Each pass reads one x,y pair, and each number ends at a space, or at the end of the
        // string for a last y; the loop stops at the next letter.
        while (!char.IsLetter(path[position]) && position + 1 < path.Length)
        {
            int end = path.IndexOf(' ', position);
            string xText = path.Substring(position, end - position);
            position = end + 1;
            end = path.IndexOf(' ', position);
            // With no space after y, it is the last number in the string, so the rest of the text
            // is taken.
            if (end == -1)
            {
                end = path.Length;
            }
            string yText = path.Substring(position, end - position);
            position = end;
            PointF point = new PointF(float.Parse(xText, CultureInfo.InvariantCulture), float.Parse(yText, CultureInfo.InvariantCulture));
            points.Add(point);
            if (end == path.Length)
            {
                break;
            }
            // Steps past the spaces after y, so the loop test sees either the next number or the
            // next command letter.
            while (position + 1 < path.Length)
            {
                position++;
                if (path[position] != ' ')
                {
                    break;
                }
            }
        }
        return (PointF[])points.ToArray(typeof(PointF));
    }

    /// <summary>
    /// Writes each segment as its command letter, lowercase when relative, then a space, then each
    /// x and y, each followed by a space; the final Trim drops the last space. Example: an absolute
    /// MoveTo at (0,0) followed by an absolute Close gives "M 0 0 Z".
    /// </summary>
    internal static string ToPathString(MotionPathCollection collection)
    {
        string result = "";
        foreach (MotionPathSegment segment in collection.Items)
        {
            switch (segment.SegmentType)
            {
                case PathSegmentType.MoveTo:
                    result = result + (segment.IsRelative ? 'm' : 'M');
                    break;
                case PathSegmentType.LineTo:
                    result = result + (segment.IsRelative ? 'l' : 'L');
                    break;
                case PathSegmentType.CurveTo:
                    result = result + (segment.IsRelative ? 'c' : 'C');
                    break;
                case PathSegmentType.Close:
                    result = result + (segment.IsRelative ? 'z' : 'Z');
                    break;
                case PathSegmentType.End:
                    result = result + (segment.IsRelative ? 'e' : 'E');
                    break;
                default:
                    throw new AppException(TextLineFormatCollection.b("", 13));
            }
            result = result + ' ';
            // Segments with null Points, such as the Close and End segments that ParsePoints
            // returns, add only their letter.
            if (segment.Points != null)
            {
                PointF[] points = segment.Points;
                for (int index = 0; index < points.Length; index++)
                {
                    PointF point = points[index];
                    float x = point.X;
                    float y = point.Y;
                    result = result + x.ToString(CultureInfo.InvariantCulture) + ' ';
                    result = result + y.ToString(CultureInfo.InvariantCulture) + ' ';
                }
            }
        }
        return result.Trim();
    }

    /// <summary>
    /// Writes one letter per segment from its PointsType. None adds nothing, so segments without a
    /// type, such as Close and End from Parse, leave no gap and the codes stay aligned with M, L
    /// and C.
    /// </summary>
    internal static string ToTypeCodes(MotionPathCollection collection)
    {
        string result = "";
        foreach (MotionPathSegment segment in collection.Items)
        {
            switch (segment.PointsType)
            {
                case MotionPathPointsType.None:
                    break;
                case MotionPathPointsType.Auto:
                    result = result + 'A';
                    break;
                case MotionPathPointsType.Corner:
                    result = result + 'F';
                    break;
                case MotionPathPointsType.Straight:
                    result = result + 'T';
                    break;
                case MotionPathPointsType.Smooth:
                    result = result + 'S';
                    break;
                case MotionPathPointsType.CurveAuto:
                    result = result + 'a';
                    break;
                case MotionPathPointsType.CurveCorner:
                    result = result + 'f';
                    break;
                case MotionPathPointsType.CurveStraight:
                    result = result + 't';
                    break;
                case MotionPathPointsType.CurveSmooth:
                    result = result + 's';
                    break;
                default:
                    throw new AppException(TextLineFormatCollection.b("", 11));
            }
        }
        return result.Trim();
    }

    /// <summary>
    /// Turns a path string and its type codes into segments, one per command letter. For "M 0 0 L 1
    /// 1 Z" with codes "FT", the MoveTo gets Corner, the LineTo gets Straight and the Close gets
    /// None. An empty code string leaves every segment at None.
    /// </summary>
    internal static MotionPathCollection Parse(string path, string pointTypes)
    {
        MotionPathCollection result = new MotionPathCollection();
        int position = 0;
        // Trimming removes leading spaces, which the command switch would reject, and trailing
        // spaces, which would stop position short of length and keep the loop from ending.
        path = path.Trim();
        int length = path.Length;
        int commandCount = 0;
        int typedCount = 0;
        while (position != length)
        {
            bool isRelative = false;
            PathSegmentType type = PathSegmentType.MoveTo;
            char command = path[position];
            switch (command)
            {
                case 'M':
                    type = PathSegmentType.MoveTo;
                    commandCount++;
                    break;
                case 'm':
                    isRelative = true;
                    type = PathSegmentType.MoveTo;
                    commandCount++;
                    break;
                case 'L':
                    type = PathSegmentType.LineTo;
                    commandCount++;
                    break;
                case 'l':
                    isRelative = true;
                    type = PathSegmentType.LineTo;
                    commandCount++;
                    break;
                case 'C':
                    type = PathSegmentType.CurveTo;
                    commandCount++;
                    break;
                case 'c':
                    isRelative = true;
                    type = PathSegmentType.CurveTo;
                    commandCount++;
                    break;
                case 'Z':
                    type = PathSegmentType.Close;
                    break;
                case 'E':
                    type = PathSegmentType.End;
                    break;
                default:
                    throw new AppException(TextLineFormatCollection.b("", 19));
            }
            MotionPathPointsType pointsType = MotionPathPointsType.None;
            // commandCount rises only for M, L and C, so for Close and End it equals typedCount
            // and no code is read. A non-empty code string needs at least one code per counted
            // command.
            if (pointTypes.Length > 0 && commandCount != typedCount)
            {
                typedCount = commandCount;
                char typeCode = pointTypes[typedCount - 1];
                switch (typeCode)
                {
                    case 'A':
                        pointsType = MotionPathPointsType.Auto;
                        break;
                    case 'F':
                        pointsType = MotionPathPointsType.Corner;
                        break;
                    case 'S':
                        pointsType = MotionPathPointsType.Smooth;
                        break;
                    case 'T':
                        pointsType = MotionPathPointsType.Straight;
                        break;
                    case 'a':
                        pointsType = MotionPathPointsType.CurveAuto;
                        break;
                    case 'f':
                        pointsType = MotionPathPointsType.CurveCorner;
                        break;
                    case 's':
                        pointsType = MotionPathPointsType.CurveSmooth;
                        break;
                    case 't':
                        pointsType = MotionPathPointsType.CurveStraight;
                        break;
                    default:
                        throw new AppException(TextLineFormatCollection.b("", 19));
                }
            }
            // ParsePoints moves position past the coordinates, so the next pass starts on the
            // following command letter.
            result.Add(type, ParsePoints(path, pointTypes, ref position), pointsType, isRelative);
        }
        return result;
    }

    /// <summary>
    /// Backing list used by every member; it holds MotionPathSegment objects, which the indexer
    /// casts back.
    /// </summary>
    internal ArrayList Items = new ArrayList();

    public MotionPathCollection()
    {
    }
}
