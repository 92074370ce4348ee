internal class SeriesEvaluator : NumericFunction {

/* value at period zero */
private double initialValue;
/* values of the following periods */
private double[] flows;

public SeriesEvaluator() : base()
{
 }

/* derivative of the discounted sum with respect to the rate */
public override double Derivative(double rate)
{
	double my_temp = 0;
	double dn_p = (1 + rate) * (1 + rate);
	for (int index = 0; index < flows.Length; index++)
	{
		my_temp = my_temp - (index + 1) * flows[index] / dn_p;
		dn_p = dn_p * (1 + rate);
	}
	return my_temp;
}

/* discounted sum of all values at the given rate */
public override double __n5feceb66ffc86f38d952786c(double rate)
{
	double my_temp = initialValue;
	double n_p = 1 + rate;
	for (int index = 0; index < flows.Length; index++)
	{
		my_temp = my_temp + flows[index] / n_p;
		n_p = n_p * (1 + rate);
	}
	return my_temp;
}

/* rate at which the discounted sum becomes zero, or an error value */
internal object __n5feceb66ffc86f38d952786c(double first, double[] rest, double guess)
{
	double my_sum;
	double result;
	int status;
	initialValue = first;
	flows = rest;
	my_sum = first;
	for (int index = 0; index < rest.Length; index++)
	{
		my_sum = my_sum + rest[index];
	}
	if (my_sum == 0.0)
	{
		return 0.0;
	}
	if (my_sum > 0.0 && guess < 0.0)
	{
		guess = 0.1;
	}
	result = __n5feceb66ffc86f38d952786c(guess, 0.00001, 60, out status);
	if (status == 2)
	{
		result = __n5feceb66ffc86f38d952786c(guess / 2, 0.00001, 60, out status);
	}
	if (status != 0)
	{
		return ErrorValue.Num;
	}
	if (result + 1 < 0.0)
	{
		return ErrorValue.Num;
	}
	return result;
}
}
