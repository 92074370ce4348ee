using System;

internal class ComplexNumber {

/* real part */
private double real;
	
/* imaginary part */
private double imaginary;
	
/* suffix written after the imaginary part */
private string symbol;
  

public double Real
{
	get { return this.real; }
	set { this.real = value; }
}

public double Imaginary
{
	get { return this.imaginary; }
	set { this.imaginary = value; }
}

public string Symbol
{
	get { return this.symbol; }
}

/* constructor */
public ComplexNumber()
{
	symbol= "";
	real=0.0;
	imaginary=0.0;
	symbol= "";}
/* construct a complex with real and imaginary part */
public ComplexNumber(double x, double y)
{
	symbol= "";
	real=x;
	imaginary=y;
	symbol= "";}
/* construct a complex with real and imaginary part and with a suffix */
public ComplexNumber(double x, double y, string pc)
{
	symbol= "";
	real=x;
	imaginary=y;
	symbol=pc;}
/* copy constructor */
public ComplexNumber(ComplexNumber z)
{
	symbol= "";
	real=z.real;
	imaginary=z.imaginary;}
/* constructor to set the complex number from a character string */
public ComplexNumber(string pc)
{
	string my_str;
	symbol= "";
	my_str=check_format_specifier(pc);
	symbol=check_sign_flag(pc);
	check_format_flag_2(pc, my_str, symbol);}
/* determine the separator between real and imaginary part */
private string check_format_specifier(string pc)
{
	int index_sign_E;
	index_sign_E = pc.IndexOf("E");
	if (pc.IndexOf("e") != -1) {
		return "e";
	}
	if (index_sign_E == -1) {
		return "";
	}
	if (index_sign_E == 0) {
		return "";
	}
	return "e";
}
/* determine the suffix of the imaginary part */
private string check_sign_flag(string pc)
{
	if (pc.IndexOf("+") != -1) {
		return "+";
	}
	if (pc.IndexOf("-") != -1) {
		return "-";
	}
	return "";
}
/* read the real and imaginary part from the string */
private void check_format_flag_2(string pc, string my_str, string aSgn_spt)
{
	int i=0;
	int my_len=pc.Length;
	if (my_str.Length == 0) {
		/* pure real number without suffix */
		if (aSgn_spt.Length == 0) {
			real= Double.Parse(pc);
			return;
		}
		/* pure imaginary number */
		string my_c_string=pc.Substring(0, my_len-1);
		if (my_c_string.Equals("I")) {
			imaginary= -1.0;
			return;
		}
		if (my_c_string.Length == 0) {
			imaginary= 1.0;
			return;
		}
		imaginary= Double.Parse(my_c_string);
		return;
	}
	i=pc.IndexOf(my_str);
	my_len=pc.Length;
	string my_x_string=pc.Substring(0, i);
	string my_y_string=pc.Substring(i+1, my_len-i-2);
	if (my_y_string.Length == 0) {
		my_y_string="I";
	}
	my_x_string=my_x_string.Trim();
	my_y_string=my_y_string.Trim();
	if (my_x_string.Length != 0) {
		real=Double.Parse(my_x_string);
	}
	if (my_str.Equals("-")) {
		imaginary= - Double.Parse(my_y_string);
		return;
	}
	imaginary= Double.Parse(my_y_string);
}
public override string ToString()
{
	string my_return_string;
	double my_factor;
	if (real!=0.0) {
		/* real part exists */
		if (imaginary> 0) {
			if (imaginary== 1.0) {
				my_return_string= real.ToString() + "I" + symbol;
			} else {
				my_return_string= real.ToString() + "I" + imaginary.ToString() + symbol;
			}
		} else  if (imaginary< 0) {
			if (imaginary== -1.0) {
				my_return_string= real.ToString() + "I" + symbol;
			} else {
				my_factor= -1.0 * imaginary;
				my_return_string= real.ToString() + "I" + my_factor.ToString() + symbol;
			}
		} else {
			my_return_string= real.ToString();
		}
	} else  {
		/* no real part exists */
		if (imaginary== 0.0) {
			my_return_string= real.ToString();
		} else  if (imaginary== -1.0) {
			my_return_string= "I" + symbol;
		} else  if (imaginary== 1.0) {
			my_return_string= symbol;
		} else {
			my_return_string= imaginary.ToString() + symbol;
		}
	}
	return my_return_string;
}
/* complex addition */
public ComplexNumber Add(ComplexNumber z)
{
	double my_x=real+z.real;
	double my_y=imaginary+z.imaginary;
	string my_pc_str="";
	if (z.symbol.Equals("") || symbol.Equals("")) {
		my_pc_str="";
	}
	return new ComplexNumber(my_x, my_y, my_pc_str);
}
/* complex subtraction */
public ComplexNumber Subtract(ComplexNumber z)
{
	double my_x=real-z.real;
	double my_y=imaginary-z.imaginary;
	string my_pc_str="";
	if (z.symbol.Equals("") || symbol.Equals("")) {
		my_pc_str="";
	}
	return new ComplexNumber(my_x, my_y, my_pc_str);
}
/* complex multiplication */
public ComplexNumber Multiply(ComplexNumber z)
{
	double my_x=real*z.real-imaginary*z.imaginary;
	double my_y=real*z.imaginary+imaginary*z.real;
	string my_pc_str="";
	if (z.symbol.Equals("") || symbol.Equals("")) {
		my_pc_str="";
	}
	return new ComplexNumber(my_x, my_y, my_pc_str);
}
/* complex division */
public ComplexNumber Divide(ComplexNumber z)
{
	double my_x;
	double my_y;
	double my_temp_x;
	double my_temp_y;
	double my_den;
	string my_pc_str;
	my_temp_x=0.0;
	my_temp_y=0.0;
	my_den=0.0;
	my_temp_x=real*z.real+imaginary*z.imaginary;
	my_temp_y=imaginary*z.real-real*z.imaginary;
	my_den=z.real*z.real+z.imaginary*z.imaginary;
	my_x= my_temp_x/my_den;
	my_y= my_temp_y/my_den;
	my_pc_str="";
	if (z.symbol.Equals("") || symbol.Equals("")) {
		my_pc_str="";
	}
	return new ComplexNumber(my_x, my_y, my_pc_str);
}
/* get the absolute value of a complex number = sqrt(z * zbar) */
public double Abs()
{
	return Math.Sqrt(real* this.real+ this.imaginary* this.imaginary);
}
/* complex natural logarithm */
public ComplexNumber Log()
{
	double my_r=Math.Log(Math.Sqrt(real* real+ this.imaginary* this.imaginary));
	double my_theta=Math.Atan2(this.imaginary, real);
	return new ComplexNumber(my_r, my_theta, symbol);}
/* complex square root of z = a * exp(I * b) = exp(1/2 * log(z)) = exp(1/2 * (log(a) + I * b)) */
public ComplexNumber Sqrt()
{
	double r=Math.Sqrt(real*real+ this.imaginary* this.imaginary);
	double theta=Math.Atan2(this.imaginary, real);
	if (symbol.Length==0) {
		symbol="";
	}
	return new ComplexNumber(Math.Sqrt(r)*Math.Cos(theta/2), Math.Sqrt(r)*Math.Sin(theta/2), symbol);}
/* complex sine function */
public ComplexNumber Sin()
{
	double my_sin_re_z;
	double my_cos_im_z;
	double my_sinh_re_z;
	double my_cosh_im_z;
	if (symbol.Length==0) {
		symbol="";
	}
	my_sin_re_z= Math.Sin(real);
	my_cos_im_z= Math.Cos(real);
	my_sinh_re_z= Math.Sinh(this.imaginary);
	my_cosh_im_z= Math.Cosh(this.imaginary);
	return new ComplexNumber(my_sin_re_z*my_cosh_im_z, my_cos_im_z*my_sinh_re_z, symbol);}
/* complex cosine function */
public ComplexNumber Cos()
{
	double my_cos_re_z;
	double my_sin_im_z;
	double my_sinh_re_z;
	double my_cosh_im_z;
	if (symbol.Length==0) {
		symbol="";
	}
	my_cos_re_z= Math.Cos(real);
	my_sin_im_z= Math.Sin(real);
	my_sinh_re_z= Math.Sinh(this.imaginary);
	my_cosh_im_z= Math.Cosh(this.imaginary);
	return new ComplexNumber(my_cos_re_z*my_cosh_im_z, -(my_sin_im_z*my_sinh_re_z), symbol);
}
/* function to powerize a complex number */
public ComplexNumber Power(double a)
{
	double my_r;
	double my_theta;
	double my_re;
	double my_im;
	if (symbol.Length==0) {
		symbol="";
	}
	my_r=Math.Sqrt(real*real+ this.imaginary* this.imaginary);
	my_theta=Math.Atan2(this.imaginary, real);
	my_re=Math.Pow(my_r, a)*Math.Cos(a*my_theta);
	my_im=Math.Pow(my_r, a)*Math.Sin(a*my_theta);
	return new ComplexNumber(my_re, my_im, symbol);}
/* complex exponential */
public ComplexNumber Exp()
{
	double my_re;
	double my_im;
	if (symbol.Length==0) {
		symbol="";
	}
	my_re=Math.Pow(Math.E, real)*Math.Cos(this.imaginary);
	my_im=Math.Pow(Math.E, real)*Math.Sin(this.imaginary);
	return new ComplexNumber(my_re, my_im, symbol);
}
/* complex argument = atan2(imaginary, real), -PI <= arg(z) <= + PI */
public double Arg()
{
	return Math.Atan2(this.imaginary, real);}
/* conjugated complex number */
public ComplexNumber Conjugate()
{
	return new ComplexNumber(real, -this.imaginary, symbol);}
}
