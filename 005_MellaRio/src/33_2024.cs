/*
 * Private methods that each read their arguments from A_0.ᜃ(), evaluate them one by one through ឫ
 * with the context A_1, and turn the results into a double, a string or a bfg value. A bfg value
 * that comes back from an argument is usually returned unchanged, so the first one stops the
 * method. Dates and numbers are converted through bpo.ᜀ, bbc and the value from mpo.ᜧ().mcx().
 * Several methods read a null argument result as 0.0.
 */
using System;
using System.Collections;

internal partial class sprᮦ {
	private object mqm(wt A_0, abs A_1)
	{
		object value=ឫ((wt)A_0.ᜃ()[0],A_1);
		// A null result gives 0.0, and a string that DateTime.Parse rejects ends in the catch and
		// gives bfg.ᜈ.
		if(value==null) return 0.0;
		if(value is bfg) return value;
		if(Type.GetTypeCode(value.GetType())!=TypeCode.String) return bfg.ᜈ;

		string str=(string)value;

		try
		{
			DateTime dt=DateTime.Parse(str);

			// Floor keeps only the whole part of the converted date, e.g. 45000.75 becomes 45000.
			double result=Math.Floor(bpo.ᜀ(dt,mpo.ᜧ().mcx()));
			// A date that converts to zero or less is rejected.
			if(result<=0) return bfg.ᜈ;

			return result;
		}catch
		{ return bfg.ᜈ; }
	}

	private object mqn(wt A_0, abs A_1)
	{
		object value=ឫ((wt)A_0.ᜃ()[0],A_1);
		if(value==null) return 0.0;
		if(value is bfg) return value;
		if(Type.GetTypeCode(value.GetType())!=TypeCode.String) return bfg.ᜈ;

		string str=(string)value;

		try
		{
			DateTime dt=DateTime.Parse(str);

			double result=bpo.ᜀ(dt,mpo.ᜧ().mcx());
			if(result<=0) return bfg.ᜈ;

			// Only the fractional part is kept: 45000.75 - 45000 gives 0.75.
			return result-(int)result;
		}
		catch
		{ return bfg.ᜈ; }
	}

	private object mqo(wt A_0, abs A_1)
	{
		object obj1=bbc.ᜁ(ឫ((wt)A_0.ᜃ()[0],A_1),mpo.ᜧ().mcx());
		if(!(obj1 is double)) return obj1;

		double startDate=(double)obj1;

		object obj2=bbc.ᜁ(ឫ((wt)A_0.ᜃ()[1],A_1),mpo.ᜧ().mcx());
		if(!(obj2 is double)) return obj2;

		double endDate=(double)obj2;

		object obj=ឫ((wt)A_0.ᜃ()[2],A_1);
		if(obj==null) return bfg.ᜅ;
		if(!(obj is string)) return bfg.ᜅ;

		// The unit text is upper-cased, so "y", "m" and "d" match the same branches.
		string str=((string)obj).ToUpper();

		if(str=="Y")
		{
			try
			{
				DateTime dt3=bpo.ᜀ(startDate,mpo.ᜧ().mcx());
				DateTime dt4=bpo.ᜀ(endDate,mpo.ᜧ().mcx());

				int num4=0;

				// One year is subtracted when the end date falls earlier in the year than the
				// start date: from 2020-05-10 to 2023-05-09 gives 3 - 1 = 2.
				if(dt3.Month>dt4.Month)
					num4=-1;
				else if(dt3.Month==dt4.Month&&dt3.Day>dt4.Day)
					num4=-1;

				return (double)(dt4.Year-dt3.Year)+(double)num4;
			}
			catch
			{
				return bfg.ᜈ;
			}
		}
		else if(str=="M")
		{
			try
			{
				DateTime dt1=bpo.ᜀ(startDate,mpo.ᜧ().mcx());
				DateTime dt2=bpo.ᜀ(endDate,mpo.ᜧ().mcx());

				int num3;
				// One month is subtracted when the end day is before the start day: from
				// 2023-01-31 to 2023-03-15 gives (0*12 + 3 - 1) - 1 = 1.
				if(dt2.Day<dt1.Day)
				{
					num3=-1;
				}
				else
				{
					num3=0;
				}

				return (double)((dt2.Year-dt1.Year)*12
				                +dt2.Month-dt1.Month)+(double)num3;
			}
			catch
			{
				return bfg.ᜈ;
			}
		}
		else if(str=="D")
		{
			// Ceiling rounds a partial day up, and an end date before the start date gives bfg.ᜅ.
			double num=Math.Ceiling(endDate-startDate);
			if(num<0) return bfg.ᜅ;

			return num;
		}

		return bfg.ᜅ;
	}

	private object mqp(wt A_0, abs A_1)
	{
		// Exactly three arguments are read. A null result becomes 0.0, and a bfg result returns at
		// once.
		int count=3;
		object[] array=new object[count];

		for(int i=0;i<count;i++)
		{
			wt formula=(wt)A_0.ᜃ()[i];
			array[i]=ឫ(formula,A_1);
			if(array[i]==null)
			{
				array[i]=0.0;
				continue;
			}
			if(array[i] is bfg) return array[i];
		}

		// bjf.ᜁ is used only when A_1.kdb() is true and all three values are jagged arrays, and
		// bjf.ᜀ is used otherwise.
		if(A_1.kdb()&&array[0] is object[][]&&array[1] is object[][]&&array[2] is object[][])
			return bjf.ᜁ(array,mpo);

		return bjf.ᜀ(array,mpo);
	}

	private object mqq(wt A_0, abs A_1)
	{
		bool b=false;

		object obj1=bbc.ᜁ(ឫ((wt)A_0.ᜃ()[0],A_1),mpo.ᜧ().mcx());
		if(!(obj1 is double)) return obj1;

		double num2=(double)obj1;

		object obj=bbc.ᜁ(ឫ((wt)A_0.ᜃ()[1],A_1),mpo.ᜧ().mcx());
		if(!(obj is double)) return obj;

		double num3=(double)obj;

		// The third argument is optional, and any nonzero value sets the flag passed to cv.ᜀ.
		if(A_0.ᜃ().Count>2)
		{
			object obj2=bbc.ᜁ(ឫ((wt)A_0.ᜃ()[2],A_1),mpo.ᜧ().mcx());
			if(!(obj2 is double)) return obj2;

			if((double)obj2!=0)
				b=true;
		}

		return cv.ᜀ(num2,num3,b,mpo.ᜧ().mcx());
	}

	private object mqr(wt A_0, abs A_1)
	{
		// With one argument, two decimal places are used.
		int num1=2;

		object obj1=bbc.ᜁ(ឫ((wt)A_0.ᜃ()[0],A_1),mpo.ᜧ().mcx());
		if(obj1 is bfg) return obj1;

		double num=(double)obj1;

		if(A_0.ᜃ().Count==2)
		{
			object obj2=bbc.ᜁ(ឫ((wt)A_0.ᜃ()[1],A_1),mpo.ᜧ().mcx());
			if(obj2 is bfg) return obj2;

			num1=(int)hr.ᜃ(obj2);
		}

		if(num1>127) return bfg.ᜈ;

		bool b=false;
		// The sign is removed here and shown later as parentheses around the text.
		if(num<0)
		{
			b=true;
			num=Math.Abs(num);
		}

		if(num1<0)
		{
			// A negative digit count rounds to tens, hundreds and so on: with num1 = -2, 1234
			// becomes (int)(12.34 + 0.5) * 100 = 1200.
			num=(int)(num/Math.Pow(10.0,-num1)+0.5)
			    *Math.Pow(10.0,-num1);
			if(b)
				return "("+num.ToString()+")";
			return num.ToString();
		}

		string format="0";
		// A count of 3 gives the format "0.000", so 2.5 becomes "2.500".
		if(num1!=0)
			format="0."+new string('0',num1);

		if(b)
			return "("+num.ToString(format)+")";

		return num.ToString(format);
	}

	private double[][] mqs(wt A_0, abs A_1)
	{
		object obj=ឫ(A_0,A_1);
		if(obj==null) return null;
		// Only array results go on to bbc.ᜅ, and anything else gives null.
		if(!(obj is Array)) return null;

		double[][] array=bbc.ᜅ(obj,mpo.ᜧ().mcx());
		return array;
	}

	private double[] mqt(wt A_0, abs A_1)
	{
		object obj=ឫ(A_0,A_1);
		if(obj==null) return null;

		obj=bbc.ᜀ(obj,A_1,mpo.ᜧ().mcx(),true);
		if(obj is double[]) return (double[])obj;
		return null;
	}

	private object mqu(wt A_0, abs A_1)
	{
		wt formula=(wt)A_0.ᜃ()[0];
		double[][] array=mqs(formula,A_1);

		if(array==null) return null;
		return bbc.ᜀ(ath.ᜁ(array));
	}

	private object mqv(wt A_0, abs A_1)
	{
		// Each argument's value is added to arrayList through bbc.ᜀ. Null results are skipped, and
		// the list is then copied into a double[].
		ArrayList arrayList=new ArrayList();

		for(int i=0;i<A_0.ᜃ().Count;i++)
		{
			wt formula=(wt)A_0.ᜃ()[i];
			object obj=ឫ(formula,A_1);
			if(obj==null) continue;
			if(obj is bfg) return obj;

			obj=bbc.ᜀ(arrayList,obj,A_1,mpo.ᜧ().mcx());
			if(obj is bfg) return obj;
		}

		double[] array=new double[arrayList.Count];
		for(int j=0;j<array.Length;j++)
			array[j]=(double)arrayList[j];

		string name=A_0.ᜀ();
		if(name==null) return bfg.ᜃ;

		if(name==Code.ᝅ)
		{
			return bnz.ᜀ(array);
		}
		if(name==Code.ᝑ)
		{
			return bnz.ᜁ(array);
		}
		if(name==Code.ᜊ)
		{
			int count=arrayList.Count;
			if(count==0) return bfg.ᜅ;

			// The list is sorted for the median: [4,1,3,2] gives (2+3)/2 = 2.5, and three values
			// give the middle one at index 1.
			arrayList.Sort();

			if((count%2)==0)
			{
				double num1=(double)arrayList[count/2-1];
				double num2=(double)arrayList[count/2];

				return (num1+num2)/2.0;
			}
			else
			{
				return arrayList[count/2];
			}
		}
		return bfg.ᜃ;
	}

	private object mqw(wt A_0, abs A_1)
	{
		wt formula=(wt)A_0.ᜃ()[0];
		object obj1=ឫ(formula,A_1);
		if(obj1==null) return bfg.ᜈ;

		formula=(wt)A_0.ᜃ()[1];
		object obj2=ឫ(formula,A_1);
		if(obj2==null) return bfg.ᜈ;

		// When both values are scalars, they are converted to check for errors and then bfg.ᜀ is
		// returned. A scalar paired with an array gives bfg.ᜂ.
		if(!(obj1 is Array))
		{
			obj1=bbc.ᜁ(obj1,mpo.ᜧ().mcx());
			if(obj1 is bfg) return obj1;

			if(obj2 is Array) return bfg.ᜂ;

			obj2=bbc.ᜁ(obj2,mpo.ᜧ().mcx());
			if(obj2 is bfg) return obj2;

			return bfg.ᜀ;
		}

		if(!(obj2 is Array)) return bfg.ᜂ;

		Array array1=(Array)obj1;
		Array array2=(Array)obj2;

		if(!sprᩚ.ᜀ(array1,array2)) return bfg.ᜂ;

		ArrayList row=new ArrayList();
		ArrayList column=new ArrayList();

		// sprᩚ.ᜀ fills row and column from the two arrays, and a non-null result is an error to
		// return.
		object obj=sprᩚ.ᜀ(mpo,array1,array2,row,column);
		if(obj!=null) return obj;

		if(row.Count<2) return bfg.ᜀ;
		return ath.ᜀ(row,column);
	}

	private object ᝑ(wt A_0, abs A_1)
	{
		wt formula=(wt)A_0.ᜃ()[0];
		double[] array1=mqt(formula,A_1);
		if(array1==null) return null;

		formula=(wt)A_0.ᜃ()[1];
		double[] array2=mqt(formula,A_1);
		if(array2==null) return null;

		// Both number lists must have the same length.
		if(array1.Length!=array2.Length) return bfg.ᜂ;

		return ath.ᜀ(array1,array2);
	}

	private object ᝐ(wt A_0, abs A_1)
	{
		object obj1=ឫ((wt)A_0.ᜃ()[0],A_1);
		object obj2=ឫ((wt)A_0.ᜃ()[1],A_1);

		return spr⃑.ᜁ(obj1,obj2,mpo.ᜧ());
	}
}
