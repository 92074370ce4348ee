/// <summary>
/// Sorts sprể objects by ZOrder ascending and breaks ties by GetIndex ascending. The casts throw if
/// either argument is not a sprể.
/// </summary>
internal class ShapeOrderComparer :System.Collections.IComparer {

	public int Compare(object x, object y) {
		sprể first;
		sprể second;
		
		first = ((sprể)(x));
		second = ((sprể)(y));
		if ((first.ZOrder > second.ZOrder)) {
			return 1;
		}
		else {
			if ((first.ZOrder != second.ZOrder)) {
				return -1;
			}
			else {
				if ((first.GetIndex() < second.GetIndex())) {
					return -1;
				}
				else {
					if ((first.GetIndex() > second.GetIndex())) {
						return 1;
					}
					else {
						return 0;
					}
				}
			}
		}
	}
}
