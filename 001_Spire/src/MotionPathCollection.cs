/*
 * Keeps an ordered list of motion path steps and converts it to and from two text forms. Each step
 * holds a step kind, a point array, a point type and a flag. ParseMotionPaths reads the path
 * string one command letter at a time and takes a point-type letter from the second string for
 * each move, line or curve command. It calls ParsePoints, which reads the coordinates and moves a
 * shared cursor forward. FormatPathData and FormatPointsKinds produce the same two strings from
 * the list, and they read Paths directly.
 */
using System;
using System.Collections;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing.Animation;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;

internal partial class MotionPathCollection : IEnumerable
{
	/// <summary>
	/// Stays in insertion order, so the index returned by Add is the position used by the indexer
	/// and RemoveAt.
	/// </summary>
	internal ArrayList Paths = new ArrayList();

	public int Add(StepKind A_0, PointF[] A_1, MotionPathPointsType A_2, bool A_3)
	{
		return Paths.Add(new MotionPath(A_0, A_1, A_2, A_3));
	}

	public int Count
	{
		get
		{
			return Paths.Count;
		}
	}

	/// <summary>
	/// Shifts later steps up by one; ArrayList.Insert throws ArgumentOutOfRangeException when the
	/// index is below 0 or above Count.
	/// </summary>
	public void InsertMotionPath(int A_0, StepKind A_1, PointF[] A_2, MotionPathPointsType A_3, bool A_4)
	{
		Paths.Insert(A_0, new MotionPath(A_1, A_2, A_3, A_4));
	}

	public void Clear()
	{
		Paths.Clear();
	}

	public void RemoveMotionPath(MotionPath A_0)
	{
		Paths.Remove(A_0);
	}

	public void RemoveAt(int A_0)
	{
		Paths.RemoveAt(A_0);
	}

	public MotionPath this[int A_0]
	{
		get
		{
			return (MotionPath)Paths[A_0];
		}
	}

	public IEnumerator GetEnumerator()
	{
		return Paths.GetEnumerator();
	}

	/// <summary>
	/// On entry A_2 points at a command letter; on return it points at the next command letter or
	/// equals the string length.
	/// </summary>
	internal static PointF[] ParsePoints(string A_0, string A_1, ref int A_2)
	{
		ArrayList arrayList = null;
		int num;
		string s = null;
		char c = A_0[A_2];
		// Close and end commands carry no points: the cursor moves past the letter and any spaces
		// to the next non-space character, and null becomes the step's point array.
		if (c == 'Z' || c == 'z' || c == 'E' || c == 'e')
		{
			A_2++;
			while (A_2 + 1 < A_0.Length)
			{
				A_2++;
				if (A_0[A_2] != ' ')
				{
					return null;
				}
			}
			return null;
		}
		arrayList = new ArrayList();
		// Skips from the command letter to the first digit or minus sign, and throws if the string
		// ends first.
		while (!char.IsDigit(A_0[A_2]) && A_0[A_2] != '-')
		{
			if (A_2 + 1 >= A_0.Length)
			{
				throw new AppException(AnimationEffectCollection.b("", 7));
			}
			A_2++;
		}
		// Reads space-separated X Y pairs until a letter appears. Example: for "M 0 0 L 1 2" at
		// index 6, the cursor skips to 8, reads X="1", then Y="2" up to the end, and returns
		// [(1,2)] with A_2 = 11.
		while (!char.IsLetter(A_0[A_2]) && A_2 + 1 < A_0.Length)
		{
			// The X value must be followed by a space; otherwise IndexOf returns -1 and Substring
			// gets a negative length and throws.
			num = A_0.IndexOf(' ', A_2);
			s = A_0.Substring(A_2, num - A_2);
			A_2 = num + 1;
			num = A_0.IndexOf(' ', A_2);
			if (num == -1)
			{
				num = A_0.Length;
			}
			string s2 = A_0.Substring(A_2, num - A_2);
			A_2 = num;
			PointF value = new PointF(float.Parse(s, CultureInfo.InvariantCulture), float.Parse(s2, CultureInfo.InvariantCulture));
			arrayList.Add(value);
			// A Y value that ends the string stops parsing with the cursor at the length, which
			// ends the caller's loop.
			if (num == A_0.Length)
			{
				break;
			}
			// Leaves the cursor on the next non-space character, either the next X value or the
			// next command letter.
			while (A_2 + 1 < A_0.Length)
			{
				A_2++;
				if (A_0[A_2] != ' ')
				{
					break;
				}
			}
		}
		return (PointF[])arrayList.ToArray(typeof(PointF));
	}

	/// <summary>
	/// Writes each step as its letter, lowercase when the flag is set, then a space, then every X
	/// and Y in invariant culture, each followed by a space. Trim drops the last space, so MoveTo
	/// (0,0) and LineTo (1,2) give "M 0 0 L 1 2".
	/// </summary>
	internal static string FormatPathData(MotionPathCollection A_0)
	{
		string text = "";
		foreach (MotionPath item in A_0.Paths)
		{
			switch (item.jmm)
			{
			case StepKind.MoveTo:
				text += (item.jmn ? 'm' : 'M');
				break;
			case StepKind.LineTo:
				text += (item.jmn ? 'l' : 'L');
				break;
			case StepKind.CurveTo:
				text += (item.jmn ? 'c' : 'C');
				break;
			case StepKind.CloseLoop:
				text += (item.jmn ? 'z' : 'Z');
				break;
			case StepKind.End:
				text += (item.jmn ? 'e' : 'E');
				break;
			default:
				throw new AppException(AnimationEffectCollection.b("", 17));
			}
			text += ' ';
			if (item.jmo != null)
			{
				PointF[] array = item.jmo;
				for (int i = 0; i < array.Length; i++)
				{
					PointF pointF = array[i];
					float x = pointF.X;
					float y = pointF.Y;
					text = text + x.ToString(CultureInfo.InvariantCulture) + ' ';
					text = text + y.ToString(CultureInfo.InvariantCulture) + ' ';
				}
			}
		}
		return text.Trim();
	}

	/// <summary>
	/// Writes one letter per step with no separators; None adds nothing, so close and end steps
	/// parsed with no type leave no letter here.
	/// </summary>
	internal static string FormatPointsKinds(MotionPathCollection A_0)
	{
		string text = "";
		foreach (MotionPath item in A_0.Paths)
		{
			switch (item.jmp)
			{
			case MotionPathPointsType.Auto:
				text += 'A';
				break;
			case MotionPathPointsType.CurveSmooth:
				text += 's';
				break;
			case MotionPathPointsType.CurveStraight:
				text += 't';
				break;
			case MotionPathPointsType.CurveAuto:
				text += 'a';
				break;
			case MotionPathPointsType.Corner:
				text += 'F';
				break;
			case MotionPathPointsType.CurveCorner:
				text += 'f';
				break;
			case MotionPathPointsType.Straight:
				text += 'T';
				break;
			case MotionPathPointsType.Smooth:
				text += 'S';
				break;
			case MotionPathPointsType.None:
				break;
			default:
				throw new AppException(AnimationEffectCollection.b("", 0));
			}
		}
		return text.Trim();
	}

	/// <summary>
	/// num is the cursor shared with ParsePoints, and num2 counts move, line and curve commands.
	/// When A_1 is non-empty, command number num2 takes its point type from A_1[num2 - 1]. Example:
	/// for "M 0 0 L 1 2 Z" and "FT", the steps get Corner, then Straight, then None. An A_1 with
	/// fewer letters than those commands runs its index past the end.
	/// </summary>
	internal static MotionPathCollection ParseMotionPaths(string A_0, string A_1)
	{
		MotionPathCollection collection = new MotionPathCollection();
		int num = 0;
		// Trimming lets the cursor land exactly on the length after the last step, which is the
		// loop's exit test.
		A_0 = A_0.Trim();
		int length = A_0.Length;
		int num2 = 0;
		int num3 = 0;
		while (num != length)
		{
			bool isClosed = false;
			StepKind type;
			switch (A_0[num])
			{
			case 'm':
				isClosed = true;
				type = StepKind.MoveTo;
				num2++;
				break;
			case 'M':
				type = StepKind.MoveTo;
				num2++;
				break;
			case 'l':
				isClosed = true;
				type = StepKind.LineTo;
				num2++;
				break;
			case 'L':
				type = StepKind.LineTo;
				num2++;
				break;
			case 'c':
				isClosed = true;
				type = StepKind.CurveTo;
				num2++;
				break;
			case 'C':
				type = StepKind.CurveTo;
				num2++;
				break;
			case 'E':
				type = StepKind.End;
				break;
			case 'Z':
				type = StepKind.CloseLoop;
				break;
			default:
				throw new AppException(AnimationEffectCollection.b("", 4));
			}
			MotionPathPointsType pointsType = MotionPathPointsType.None;
			// num3 tracks the last counted command, so Z and E, which leave num2 unchanged, get
			// None and consume no letter.
			if (A_1.Length > 0 && num2 != num3)
			{
				num3 = num2;
				switch (A_1[num3 - 1])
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
					throw new AppException(AnimationEffectCollection.b("", 4));
				}
			}
			collection.Add(type, ParsePoints(A_0, A_1, ref num), pointsType, isClosed);
		}
		return collection;
	}
}
