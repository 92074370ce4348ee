/*
 * Holds one flag, true by default. SetAutoTitleDeleted reads it from a node fetched from the given
 * element. WriteAutoTitleDeleted writes it to a node created on that element.
 */
using Spire.Presentation.Exceptions;
using System.Drawing.Imaging;
using Spire.Presentation.Collections;

namespace Spire.Presentation
{
	internal class AutoTitleDeletedWriter
	{
		internal const string AutoTitleDeletedName = "autoTitleDeleted";
		/// <summary>
		/// Writing without a prior SetAutoTitleDeleted emits true.
		/// </summary>
		internal bool AutoTitleDeleted = true;

		internal void SetAutoTitleDeleted(ElementNode element)
		{
			element = element.dcg(TextLineFormatCollection.b("", 18), element.NamespaceURI);
			AutoTitleDeleted = element.dcg(TextLineFormatCollection.b("", 18), "", true);
		}
		internal void WriteAutoTitleDeleted(ElementNode element)
		{
			element = element.dch(TextLineFormatCollection.b("", 10), element.NamespaceURI);
			element.dcj(TextLineFormatCollection.b("", 10), "", AutoTitleDeleted);
		}
	}
}
