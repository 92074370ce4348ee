using System;
using System.Collections;
using System.Globalization;

internal partial class FormulaEvaluator5:IDisposable{

    internal void ClearDependencies(string name){
Hashtable dependents=(Hashtable)aiio()[name];
if(dependents!=null){
foreach(object key in dependents.Keys){
string reference=key as string;
ArrayList list=aiit()[reference]as ArrayList;
list.Remove(name);
if(list.Count==0){
aiit().Remove(reference);
}
}
aiio().Remove(name);
}
    }

    internal void ClearLastException(){
aifi=null;
    }

    internal int ColumnLetterToNumber(string text){
int index=0;
int result=0;
text=text.ToUpper(CultureInfo.InvariantCulture);
if(index<text.Length&&text[index]=='!'){
index++;
while(index<text.Length&&text[index]!='!'){
index++;
}
index++;
}
while(index<text.Length&&char.IsLetter(text[index])){
result=result*26+text[index]-'A'+1;
index++;
}
if(result==0){
throw new ArgumentException(aiek[ParseErrorIndex]);
}
return result;
    }

    private double ComputeProductRatio(int lower,int upper){
int factor=lower+1;
double numerator=1;
for(;factor<=upper;){
numerator*=factor;
factor++;
}
double denominator=1;
int divisor=2;
for(;divisor<=upper-lower;){
denominator*=divisor;
divisor++;
}
return numerator/denominator;
    }
    /// <summary>
    /// Return the absolute value of a number
    /// </summary>
    /// <param name="number">Input value in which to find absolute value of a number.</param>
    public string ComputeAbs(string number){
return ApplyFunction(number,new DoubleFunction(Math.Abs)).ToString();
    }
    /// <summary>
    /// Return the arccosine of a number
    /// </summary>
    /// <param name="number">Cosine, between -1 and 1.</param>
    public string ComputeAcos(string number){
return ApplyFunction(number,new DoubleFunction(Math.Acos)).ToString();
    }
    /// <summary>
    /// Return the inverse hyperbolic cosine of a number
    /// </summary>
    /// <param name="number">Any real number equal to or greater than 1.</param>
    public string ComputeAcosh(string number){
double value;
if(!double.TryParse(NormalizeToken(number),NumberStyles.Any,null,out value)){
return aiek[aiex];
}
if(!(value>=1)){
return aiek[aiex];
}
value=Math.Log(value+Math.Sqrt(value*value-1));
return value.ToString();
    }
    /// <summary>
    /// Returns TRUE if all of its arguments are TRUE; otherwise returns FALSE.
    /// Empty cells inside a range count as TRUE.
    /// </summary>
    /// <param name="arguments">Conditions or ranges of cells to be tested.</param>
    public string AndFunction(string arguments){
string[]parts;
string value;
bool result=true;
aiiy(ref arguments);
parts=SplitArguments2(arguments);
foreach(string part in parts){
double number;
if(part.IndexOf(':')>-1){
string[]cells=ExpandCellRange(part);
for(int index=0;index<cells.Length;index++){
try{
value=NormalizeToken(cells[index]);
}catch(Exception ex){
if(aigo&&aijh()!=null){
throw aijh();
}
return ex.Message;
}
result&=value.Equals(string.Empty)?bool.Parse(TrueText):(value==TrueText||double.TryParse(value,NumberStyles.Any,null,out number)&&number!=0);
}
}else{
try{
value=NormalizeToken(part);
}catch(Exception ex){
if(aigo&&aijh()!=null){
throw aijh();
}
return ex.Message;
}
result&=value==TrueText||double.TryParse(value,NumberStyles.Any,null,out number)&&number!=0;
}
}
if(result){
return TrueText;
}
return aieh;
    }
    /// <summary>
    /// Return the arcsine of a number
    /// </summary>
    /// <param name="number">Sine, between -1 and 1.</param>
    public string ComputeAsin(string number){
return ApplyFunction(number,new DoubleFunction(Math.Asin)).ToString();
    }
    /// <summary>
    /// Return the inverse hyperbolic sine of a number
    /// </summary>
    /// <param name="number">Any real number.</param>
    public string ComputeAsinh(string number){
double value;
if(!double.TryParse(NormalizeToken(number),NumberStyles.Any,null,out value)){
return aiek[aiex];
}
value=Math.Sign(value)*Math.Log(Math.Abs(value)+Math.Sqrt(value*value+1));
return value.ToString();
    }
    /// <summary>
    /// Returns the Arctangent of a number
    /// </summary>
    /// <param name="number">Represents any real number for which you want the Arctangent. </param>
    public string ComputeAtan(string number){
return ApplyFunction(number,new DoubleFunction(Math.Atan)).ToString();
    }
    /// <summary>
    /// Return the angle from the X axis to a point
    /// </summary>
    /// <param name="arguments">X is the X coordinate of the point.Y is the Y coordinate of the point.</param>
    public string ComputeAtan2(string arguments){
string[]parts;
parts=SplitArguments2(arguments);
int count=parts.GetLength(0);
double x;
double y;
if(count!=2){
return aiek[MatrixResultIndex];
}
double result=0;
if(!double.TryParse(NormalizeToken(parts[0]),NumberStyles.Any,null,out x)){
return aiek[aiex];
}
if(!double.TryParse(NormalizeToken(parts[1]),NumberStyles.Any,null,out y)){
return aiek[aiex];
}
result=Math.Atan2(y,x);
return result.ToString();
    }
    /// <summary>
    /// Return the inverse hyperbolic tangent of a number
    /// </summary>
    /// <param name="number">Any real number between -1 and 1, excluding -1 and 1.</param>
    public string ComputeAtanh(string number){
double value,magnitude;
if(!double.TryParse(NormalizeToken(number),NumberStyles.Any,null,out value)){
return aiek[aiex];
}
if(!((magnitude=Math.Abs(value))<1)){
return aiek[aiex];
}
value=0.5*Math.Sign(value)*Math.Log((1d+magnitude)/(1d-magnitude));
return value.ToString();
    }
    /// <summary>
    /// Returns the average of the absolute deviations of data values from their mean.
    /// </summary>
    /// <param name="arguments">1 to 30 arguments representing a sample of a population for which you 
    /// want to calculate the absolute deviation.</param>
    public string AveDev(string arguments){
string[]parts;
double total=0;
double number;
ArrayList values=new ArrayList();
aiiy(ref arguments);
parts=SplitArguments2(arguments);
foreach(string part in parts){
if(part.IndexOf(':')>-1){
string[]cells=ExpandCellRange(part);
for(int index=0;index<cells.Length;index++){
try{
string value=NormalizeToken(cells[index]);
if(value.Length>0&&double.TryParse(value,NumberStyles.Any,null,out number)){
total+=number;
values.Add(number);
}
}catch(Exception ex){
if(aigo&&aijh()!=null){
throw aijh();
}
return ex.Message;
}
}
}else{
try{
string value=NormalizeToken(part);
if(value.Length>0&&double.TryParse(value,NumberStyles.Any,null,out number)){
total+=number;
values.Add(number);
}
}catch(Exception ex){
if(aigo&&aijh()!=null){
throw aijh();
}
return ex.Message;
}
}
}
if(values.Count<=0){
return 0.ToString();
}
double mean=total/values.Count;
total=0;
for(int index=0;index<values.Count;index++){
total+=Math.Abs((double)values[index]-mean);
}
total/=values.Count;
return total.ToString();
    }
    /// <summary>
    /// Calculates the average of the non-empty values in a list of arguments; every 
    /// non-empty value is counted, and values that are not numbers add zero or, 
    /// for a recognised logical value, one.
    /// </summary>
    /// <param name="arguments">1 to 30 arguments representing a sample of 
    /// a population for which you want to calculate the average (mean).</param>
    public string AverageIf(string arguments){
string[]parts;
double total=0;
double count=0;
double number;
aiiy(ref arguments);
parts=SplitArguments2(arguments);
foreach(string part in parts){
if(part.IndexOf(':')>-1){
string[]cells=ExpandCellRange(part);
for(int index=0;index<cells.Length;index++){
try{
string value=NormalizeToken(cells[index]);
if(value.Length>0){
count++;
if(double.TryParse(value,NumberStyles.Any,null,out number)){
total+=number;
}else if(EmptyAsZero&&value.ToLower().Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",15))){
total++;
}
}
}catch(Exception ex){
if(aigo&&aijh()!=null){
throw aijh();
}
return ex.Message;
}
}
}else{
try{
string value=NormalizeToken(part);
if(value.Length>0){
count++;
if(double.TryParse(value,NumberStyles.Any,null,out number)){
total+=number;
}else if(EmptyAsZero&&value.ToLower().Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",15))){
total++;
}
}
}catch(Exception ex){
if(aigo&&aijh()!=null){
throw aijh();
}
return ex.Message;
}
}
}
if(count>0){
total/=count;
}
return total.ToString();
    }
    /// <summary>
    /// Calculates the average (arithmetic mean) of the values in a list of 
    /// arguments, ignoring empty cells, text, and logical values
    /// </summary>
    /// <param name="arguments">1 to 30 arguments representing a sample of 
    /// a population for which you want to calculate the average (mean).</param>
    public string AverageValues(string arguments){
string[]parts;
double total=0;
int count=0;
double number;
aiiy(ref arguments);
parts=SplitArguments2(arguments);
foreach(string part in parts){
if(part.IndexOf(':')>-1){
string[]cells=ExpandCellRange(part);
for(int index=0;index<cells.Length;index++){
try{
string value=NormalizeToken(cells[index]);
if(double.TryParse(value,NumberStyles.AllowLeadingWhite|NumberStyles.AllowTrailingWhite|NumberStyles.AllowLeadingSign|NumberStyles.AllowTrailingSign|NumberStyles.AllowDecimalPoint|NumberStyles.AllowThousands|NumberStyles.AllowExponent,null,out number)){
total+=number;
count++;
}
}catch(Exception ex){
if(aigo&&aijh()!=null){
throw aijh();
}
return ex.Message;
}
}
}else{
try{
string value=NormalizeToken(part);
if(value.Length>0){
if(double.TryParse(value,NumberStyles.AllowLeadingWhite|NumberStyles.AllowTrailingWhite|NumberStyles.AllowLeadingSign|NumberStyles.AllowTrailingSign|NumberStyles.AllowDecimalPoint|NumberStyles.AllowThousands|NumberStyles.AllowExponent,null,out number)){
total+=number;
count++;
}
}
}catch(Exception ex){
if(aigo&&aijh()!=null){
throw aijh();
}
return ex.Message;
}
}
}
if(count>0){
total/=count;
}
return total.ToString();
    }
    /// <summary>
    /// Returns the individual term or cumulative binomial distribution probability.
    /// </summary>
    /// <param name="arguments">Number of successes, number of trials, probability of 
    /// success on each trial, and whether the cumulative value is wanted.</param>
    public string BinomDist(string arguments){
string[]parts;
parts=SplitArguments2(arguments);
int count=parts.GetLength(0);
double successes,trials,probability,cumulative,result;
if(count!=4){
return aiek[DefaultIndex];
}
cumulative=0;
result=0;
int index=0;
while(index<count){
parts[index]=NormalizeToken(parts[index]);
index++;
}
if(!double.TryParse(parts[0],NumberStyles.Any,null,out successes)){
return result.ToString();
}
if(!double.TryParse(parts[1],NumberStyles.Any,null,out trials)){
return result.ToString();
}
if(!double.TryParse(parts[2],NumberStyles.Any,null,out probability)){
return result.ToString();
}
cumulative=(parts[3]==TrueText)?1:0;
if(cumulative!=0){
result=this.aiih((int)trials,(int)successes,probability);
}else{
result=(this.ComputeProductRatio((int)successes,(int)trials))*(Math.Pow(probability,successes))*(Math.Pow(1-probability,trials-successes));
}
return result.ToString();
    }
}
