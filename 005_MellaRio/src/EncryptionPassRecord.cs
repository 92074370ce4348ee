/*
 * Joins the text of two optional operands into one string token when evaluated, and appends a
 * fixed encoded symbol when written out. Each operand is evaluated first and returned unchanged if
 * its check gives 0. Otherwise it is converted to a string token, and a failed conversion yields
 * ErrorConstants.xcn.
 */
using System.Linq;
using System.Text;

using MellaRio.Core;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Biff_Records;

internal class EncryptionPassRecord : BiffRecordBase3
{
    public override byte ElementWidth() {
		return 8;
    }

    public override void __n5feceb66ffc86f38d952786c(System.Text.StringBuilder builder, FormulaContext context) {
        int key = 6;
		builder.Append(FilePassRecord.b("✀", key));
    }

    public override int __n5feceb66ffc86f38d952786c() {
		return 5;
    }

    protected override ArrayElement __n5feceb66ffc86f38d952786c(FormulaContext context) {
        string left = null;
		ArrayElement element = uud();
		if (element != null) {
			element = element.__n4e07408562bedb8b60ce05c1(context);
			if (element != null) {
				// Returning here means the right operand is never evaluated.
				if (element.__n59e19706d51d39f66711c265() == 0) {
					return element;
				}
				StringToken leftToken = element.ToBool(context);
				if (leftToken == null) {
					return ErrorConstants.xcn;
				}
				left = leftToken.Text();
			}
		}

		string right = null;
		element = uue();
		if (element != null) {
			element = element.__n4e07408562bedb8b60ce05c1(context);
			if (element != null) {
				if (element.__n59e19706d51d39f66711c265() == 0) {
					return element;
				}
				StringToken rightToken = element.ToBool(context);
				if (rightToken == null) {
					return ErrorConstants.xcn;
				}
				right = rightToken.Text();
			}
		}

		// A missing side is skipped rather than treated as an error: "ab" and "cd" give "abcd",
		// and "ab" alone gives "ab".
		if (left != null) {
			if (right != null) {
				return new StringToken(string.Concat(left, right));
			}
			return new StringToken(left);
		}
		if (right != null) {
			return new StringToken(right);
		}
		// Reached when neither operand is present or both evaluate to null.
		return StringToken.Empty2;
    }
}
