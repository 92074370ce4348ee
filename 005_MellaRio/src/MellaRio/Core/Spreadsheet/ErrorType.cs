namespace MellaRio.Core.Spreadsheet
{
    /// <summary>
    /// Specifies the error style.
    /// </summary>
    enum ErrorType
    {
        /// <summary>Specifies divide by zero error that occurs when external reference fails.</summary>
        Div,

        /// <summary>Specifies error indicating that the range or extent is invalid.</summary>
        Invalid,

        /// <summary>Specifies error indicating that there is no value avaliable.</summary>
        NA,

        /// <summary>Specifies functions with an invalid name.</summary>
        Name,

        /// <summary>Specifies invalid operation.</summary>
        Null,

        /// <summary>Specifies invalid numeric value.</summary>
        Number,

        /// <summary>Specifies invalid cell reference.</summary>
        Ref,

        /// <summary>Specifies recursive formulas that cause endless recalculations.</summary>
        Recursive,

        /// <summary>Specifies wrong type of argument or operation.</summary>
        Value
    }
}
