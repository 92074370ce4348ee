internal partial class ImageItem : ItemBase
{
		static ImageItem()
		{
		}
		private LoadedImage LoadIcon(ItemKind kind, int index)
		{
				// The cache key combines the kind's text with the icon index, so each kind and
				// index pair is loaded once.
				string text = Reference.hml(kind) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + index + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
				LoadedImage image = (LoadedImage)algl[text];
				System.Collections.Hashtable obj;
				System.Threading.Monitor.Enter(obj = algl);
				try {
						if (image == null) {
								Resource resource = algk.gmu(text);
								System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(algk.gmb(resource));
								// The buffer is sized from the resource's gql length, and the
								// whole image is read into memory.
								byte[] buffer = new byte[(int)resource.gql()];
								binaryReader.Read(buffer, 0, buffer.Length);
								System.IO.MemoryStream input = new System.IO.MemoryStream(buffer);
								// The icon is built at the origin at 12×12 units; Render later
								// scales and moves it into place.
								image = LoadedImage.__n454f63ac30c8322997ef025e(new System.Drawing.PointF(0f, 0f), new System.Drawing.SizeF(12f, 12f), input);
								algl[text] = image;
						}
				} finally {
						System.Threading.Monitor.Exit(obj);
				}
				return image;
		}
		public override Drawable Render(System.Drawing.RectangleF bounds, double[] scales, RenderMode mode)
		{
				int num = algg.ogo().Count;
				int num2 = FindIconIndex();
				// -1 comes from a blank or error value or a failed evaluation, and then nothing is
				// drawn.
				if (num2 == -1) {
						return null;
				}
				if (algg.ogs()) {
						// Reverses the icon order, e.g. with 3 nodes index 0 becomes 2.
						num2 = num - 1 - num2;
				}
				LoadedImage image = null;
				// Built-in sets use the owner's kind with the found index; custom sets read a kind
				// and index per node, and NoIcons leaves the group empty.
				if (algg.ogp() != ItemKind.Custom) {
						image = LoadIcon(algg.ogp(), num2);
				} else if (algg.ogn().azrh(num2).jwt() != ItemKind.NoIcons) {
						image = LoadIcon(algg.ogn().azrh(num2).jwt(), algg.ogn().azrh(num2).jws());
				}
				Drawable group = new Drawable();
				Drawable icon = new Drawable();
				if (image != null) {
						((Container)icon).__n5ef6fdf32513aa7cd11f72be((Element)image);
						// The smaller of the two scales keeps the icon square.
						float scale = (float)System.Math.Min(scales[0], scales[1]);
						float top;
						float left = bounds.Left;
						if (mode == RenderMode.Middle) {
								// Centres the 12-unit icon vertically: bounds 0–20 at scale 1 give
								// top 4; Bottom mode leaves 1 unit of margin.
								top = (bounds.Top + bounds.Bottom) / 2f - 6f * scale;
						} else if (mode == RenderMode.Top) {
								top = bounds.Top;
						} else {
								top = bounds.Bottom - 12f * scale - 1f;
						}
						if (!algg.ogr()) {
								// When ogr is false the icon is centred horizontally instead of
								// placed at the left edge.
								left = bounds.Left + bounds.Width / 2f - 6f * scale;
						}
						icon.__n454f63ac30c8322997ef025e(new Matrix(scale, 0f, 0f, scale, left, top));
						group.__n454f63ac30c8322997ef025e(Bounds.__n1253e9373e781b7500266caa(bounds));
						((Container)group).__n5ef6fdf32513aa7cd11f72be((Element)icon);
				}
				return group;
		}
		public override bool CanExpand()
		{
				return algg.ogr();
		}
		public ImageItem(Owner owner, Source source, Context context, Settings settings)
		{
				int key = 2;
				// The resource source and image cache are created only while algk is still null.
				if (algk == null) {
						algk = Encoding2.gku(Converter2.azml(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)));
						algl = new System.Collections.Hashtable();
				}
				algg = owner;
				algh = source;
				algi = context;
				algj = settings;
		}
		private int FindIconIndex()
		{
				// Evaluates each node that has a jxh value, then scans the nodes from last to
				// first and returns the first index whose threshold the current value passes.
				System.Collections.ArrayList values = new System.Collections.ArrayList();
				try {
						System.Collections.IEnumerator enumerator = algg.ogo().GetEnumerator();
						try {
								while (enumerator.MoveNext()) {
										Node node = (Node)enumerator.Current;
										if (node.jxh() != null) {
												object value = ItemBase.__n5feceb66ffc86f38d952786c(algi, node, algj, algh);
												values.Add(value);
										}
								}
						} finally {
								System.IDisposable disposable = enumerator as System.IDisposable;
								if (disposable != null) {
										disposable.Dispose();
								}
						}
						for (int num = algg.ogo().Count - 1; num >= 0; num--) {
								Node threshold = algg.ogo().asvq(num);
								double num2 = (double)values[num];
								// A blank or error value shows no icon, whatever the thresholds.
								if (algi.tpc() == ItemState.Blank || algi.tpc() == ItemState.Error) {
										return -1;
								}
								if (threshold.jxj()) {
										// jxj selects >= over >; with values 0, 33 and 67 and a
										// current value of 50, node 2 fails and node 1 matches.
										if (algi.tpn() >= num2) {
												return num;
										}
								} else if (algi.tpn() > num2) {
										return num;
								}
						}
						// A value below every threshold falls back to index 0.
						return 0;
				} catch {
				}
				return -1;
		}
}
