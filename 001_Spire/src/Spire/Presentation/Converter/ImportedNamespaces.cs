// The chart renderer's namespaces that its files import (using directives) but whose types this fragment does not
// hold: each is declared, empty, so that the imports resolve. The types these files use stand in the global namespace.
namespace Spire.Presentation.Converter.W2S { }
namespace Spire.Presentation.Converter.Common.Utils { }
namespace Spire.Presentation.Converter.Common.Rendering { }
namespace Spire.Presentation.Converter.Common.GeometryFigures { }
namespace Spire.Presentation.Converter.Common.General.Interface { }
namespace Spire.Presentation.Converter.Common.Enums { }
namespace Spire.Presentation.Converter.Common.DataProvider { }
namespace Spire.Presentation.Converter.Common.Collections.DescriptionData { }
namespace Spire.Presentation.Converter.Cells.Printing { }
namespace Spire.Presentation.Converter.Cells.Presentation.Interface { }
namespace Spire.Presentation.Converter.Cells.Interface.Enums { }
namespace Spire.Presentation.Converter.Cells.Graphics { }
namespace Spire.Presentation.Converter.Cells.Data.Interface { }
namespace Spire.Presentation.Converter.Cells.Charts.Objects.Standard2007 { }
namespace Spire.Presentation.Converter.Cells.Charts.Objects.Other { }
namespace Spire.Presentation.Converter.Cells.Charts.Label { }
namespace Spire.Presentation.Converter.Cells.Charts.Interface.XmlParsing { }
namespace Spire.Presentation.Converter.Cells.Charts.Interface.NonEnums { }
namespace Spire.Presentation.Converter.Cells.Charts.Interface.FormatObjects { }
namespace Spire.Presentation.Converter.Cells.Charts.Interface.Entity { }
namespace Spire.Presentation.Converter.Cells.Charts.Interface.Entities { }
namespace Spire.Presentation.Converter.Cells.Charts.Interface.DataReference { }
namespace Spire.Presentation.Converter.Cells.Charts.Impl.DataAccessor { }
namespace Spire.Presentation.Converter.Cells.Charts.Element { }
namespace Spire.Presentation.Converter.Cells.BaseShape { }
namespace Spire.Presentation.IO { }
