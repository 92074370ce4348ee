/*
 * Sets glz on construction, to BiffRecordType.ᜊ unless a type is given; the third overload also
 * passes the given handler to the inherited ᜀ.
 */
namespace MellaRio.Core.Spreadsheet.Collections
{
	internal class PassthroughHandler : IContentHandler
	{
		public PassthroughHandler()
		{
			glz = BiffRecordType.ᜊ;
		}

		public PassthroughHandler(BiffRecordType A_0)
		{
			glz = A_0;
		}

		internal PassthroughHandler(IContentHandler A_0)
		{
			glz = BiffRecordType.ᜊ;
			ᜀ(A_0);
		}
	}
}
