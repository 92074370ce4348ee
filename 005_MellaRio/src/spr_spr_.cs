/*
 * Builds a combined format for one position inside a rectangle whose bounds are eqj..eqk on the
 * first coordinate and eql..eqm on the second. It also copies another spr᪲ into this one, shifted
 * along either coordinate. The cell lookup starts from the format of element 0 of ᜤ().ᜂ() and
 * hands it to ᜀ(format, kind) once for each rule that matches. Both shifting copies end in ᜄ,
 * which rebuilds the owned helper objects from the source.
 */
using System;
using System.Collections;

internal partial class spr᪲
{
	internal bff ᜁ(int A_0, int A_1)
	{
		// Positions outside the rectangle get null; inside it, format is still null when element 0
		// is missing.
		if (A_0 < eqj || A_0 > eqk || A_1 < eql || A_1 > eqm)
		{
			return null;
		}
		axh tableStyle = ᜤ();
		bff format = null;
		ajn element = tableStyle.ᜂ().ᜀ((sprᠵ)0);
		if (element != null)
		{
			format = element.ᜂ();
		}
		// The bound is inclusive, so eqj=5 with a count of 1 matches both 5 and 6.
		if (A_0 >= eqj && A_0 <= eqj + ᜈ().ᜀ())
		{
			ᜀ(format, sprᠵ.ᜌ);
		}
		if (A_1 >= eql && A_1 <= eql + esp().ᜀ())
		{
			ᜀ(format, sprᠵ.ᜁ);
		}
		if (A_0 == eqo)
		{
			ᜀ(format, sprᠵ.ᜅ);
		}
		if (A_0 == eqo + 1)
		{
			ᜀ(format, (sprᠵ)6);
		}
		if (A_1 == eqp)
		{
			ᜀ(format, sprᠵ.ᜂ);
		}
		if (A_1 == eqp + 1)
		{
			ᜀ(format, (sprᠵ)4);
		}
		// Several rules can match the same position, so ᜀ can be called more than once for it.
		// With esp().ᜀ()=4, A_0=eqo+1 and A_1=eql+1, kind 20 is applied twice and then ᜈ.
		if (esp().ᜀ() >= 4)
		{
			if (A_0 == eqo && A_1 >= eql + 2)
			{
				ᜀ(format, (sprᠵ)21);
			}
			if (A_0 == eqo + 1 && A_1 >= eql + 1)
			{
				ᜀ(format, (sprᠵ)20);
			}
			if (A_0 == eqo + 2)
			{
				ᜀ(format, sprᠵ.ᜈ);
			}
		}
		if (esp().ᜀ() >= 3)
		{
			if (A_0 == eqo + 1 && A_1 >= eql + 1)
			{
				ᜀ(format, (sprᠵ)20);
			}
			if (A_0 == eqo + 2)
			{
				ᜀ(format, sprᠵ.ᜈ);
			}
		}
		if (esp().ᜀ() >= 2 && A_0 == eqo + 1 && A_1 >= eql + 1)
		{
			ᜀ(format, sprᠵ.ᜈ);
		}
		if (ᜈ().ᜀ() >= 4)
		{
			if (A_1 == eqp && A_0 >= eqj + 2)
			{
				ᜀ(format, (sprᠵ)17);
			}
			if (A_1 == eqp + 1 && A_0 >= eqj + 1)
			{
				ᜀ(format, (sprᠵ)16);
			}
			if (A_1 == eqp + 2)
			{
				ᜀ(format, sprᠵ.ᜇ);
			}
		}
		if (ᜈ().ᜀ() >= 3)
		{
			if (A_1 == eqp + 1 && A_0 >= eqj + 1)
			{
				ᜀ(format, (sprᠵ)16);
			}
			if (A_1 == eqp + 2)
			{
				ᜀ(format, sprᠵ.ᜇ);
			}
		}
		if (ᜈ().ᜀ() >= 2 && A_1 == eqp + 1 && A_0 >= eqj + 1)
		{
			ᜀ(format, sprᠵ.ᜇ);
		}
		// The last position on the second coordinate gets ᜉ once for each eqi entry whose second
		// value is 13.
		if (A_1 == eqm)
		{
			ArrayList columnRanges = eqi;
			for (int index = 0; index < columnRanges.Count; index++)
			{
				int[] range = (int[])columnRanges[index];
				if (range[1] == 13)
				{
					ᜀ(format, sprᠵ.ᜉ);
				}
			}
		}
		if (A_0 == eqk)
		{
			ArrayList rowRanges = eqh;
			for (int index = 0; index < rowRanges.Count; index++)
			{
				int[] range = (int[])rowRanges[index];
				if (range[1] == 13)
				{
					ᜀ(format, sprᠵ.ᜊ);
				}
			}
		}
		// The corner rule is applied last, after all other matching rules.
		if (A_0 == eqj && A_1 == eql)
		{
			ᜀ(format, sprᠵ.ᜄ);
		}
		return format;
	}

	internal void ᜁ(spr᪲ A_0, int A_1)
	{
		// A source with ers gets only a deep copy of its byte arrays, and the bounds are left
		// untouched.
		if (A_0.ers != null)
		{
			ers = new ArrayList();
			foreach (byte[] data in A_0.ers)
			{
				byte[] copy = new byte[data.Length];
				Array.Copy(data, copy, copy.Length);
				ers.Add(copy);
			}
			return;
		}
		eqj = A_1;
		eql = A_0.eql;
		// Bounds move by A_1 - A_0.eqj: source eqj=2, eqk=6 with A_1=10 gives eqk=14.
		eqk = A_0.eqk + A_1 - A_0.eqj;
		eqm = A_0.eqm;
		eqp = A_0.eqp;
		eqo = A_0.eqo + A_1 - A_0.eqj;
		eqn = A_0.eqn + A_1 - A_0.eqj;
		eqr = A_0.eqr;
		if (eqr)
		{
			ᜃ(A_0);
		}
		ᜄ(A_0);
	}

	internal void ᜀ(spr᪲ A_0, int A_1)
	{
		if (A_0.ers != null)
		{
			ers = new ArrayList();
			foreach (byte[] data in A_0.ers)
			{
				byte[] copy = new byte[data.Length];
				Array.Copy(data, copy, copy.Length);
				ers.Add(copy);
			}
			return;
		}
		eqj = A_0.eqj;
		eql = A_1;
		eqk = A_0.eqk;
		// Same shift on the second coordinate: eql=3, eqm=7 with A_1=8 gives eqm=12.
		eqm = A_0.eqm + A_1 - A_0.eql;
		eqp = A_0.eqp + A_1 - A_0.eql;
		eqo = A_0.eqo;
		eqn = A_0.eqn;
		eqr = A_0.eqr;
		if (eqr)
		{
			ᜃ(A_0);
		}
		ᜄ(A_0);
	}

	private void ᜃ(spr᪲ source)
	{
		// Each int[] is copied, so the two objects share no arrays; a null source list leaves this
		// object's list unchanged.
		if (source.eqh != null)
		{
			eqh = new ArrayList(source.eqh.Count);
			foreach (int[] range in source.eqh)
			{
				int[] copy = new int[range.Length];
				Array.Copy(range, copy, copy.Length);
				eqh.Add(copy);
			}
		}
		if (source.eqi != null)
		{
			eqi = new ArrayList(source.eqi.Count);
			foreach (int[] range in source.eqi)
			{
				int[] copy = new int[range.Length];
				Array.Copy(range, copy, copy.Length);
				eqi.Add(copy);
			}
		}
	}

	private void ᜄ(spr᪲ source)
	{
		// New helpers are bound to this object before the source's state is copied in; erv is
		// reused, not recreated.
		eqf = new bad(this);
		eqf.ᜀ(source.eqf);
		ln owner = eqa.jxa;
		eqd = owner.ᜯ().ᜪ().ᜀ(source.eqd, owner);
		eqb = new sprῩ(this, source.ᜮ());
		eqb.ᜀ(source.eqb);
		eqc = new sprᴒ(this);
		eqc.ᜀ(source.eqc);
		ert = new sprᴩ();
		ert.ᜀ(source.ert);
		erv.ᜀ(source.erv);
	}

	public void ᜀ(spr᪲ A_0)
	{
		zz styles = eqa.jxa.ᜧ().ola();
		// Returns without changes when the source has erz entries but no ese.
		if (A_0.erz.Count != 0 && A_0.ese == null)
		{
			return;
		}
		int styleIndex = styles.jvs().ᜁ(A_0.ᜤ().ᜄ());
		axh tableStyle = styles.jvs().ᜀ(styleIndex);
		tableStyle.ᜀ(A_0.ᜤ());
		ᜋ(tableStyle.ᜄ());
		ese = tableStyle;
	}
}
