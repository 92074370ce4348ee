/*
 * Searches, flattens and indexes shape trees in two object models. The first is a
 * PresentationDocument, whose Rows() and Columns() collections hold Slide2 roots with GetView()
 * collections of ShapeRenderer items. The second is a PresentationContext, whose masters and
 * slides hold ShapeCollections. Every document-wide walk visits Rows roots before Columns roots,
 * and every context-wide walk visits masters before slides, so the first match or the earliest
 * entry comes from the earlier group. Searches are depth-first: they test an item and then descend
 * into it if it is a group, returning the first hit or null. Collectors fill an ArrayList and
 * convert it to a typed array at the end.
 */
using System;
using System.Collections;
using Spire.Presentation;

internal static class ShapeSearch
{
    /// <summary>
    /// Matches on GetPageIndex(). If the same id exists under both Rows and Columns, the Rows shape
    /// is returned.
    /// </summary>
    public static ShapeRenderer FindShapeById(PresentationDocument document, int id) {
          ShapeRenderer result;
          int i, j;

          ItemCollection layouts = document.Rows();

          for (j = 0; j < layouts.Count; j++) {
              result = FindShapeByIdInRoot(layouts.GetItem(j), id);

              if (result != null)
                  return result;
          }

          layouts = document.Columns();

          for (i = 0; i < layouts.Count; i++) {
              result = FindShapeByIdInRoot(layouts.GetItem(i), id);

              if (result != null)
                  return result;
          }

          return null;
    }

    public static ShapeRenderer FindShapeByIdInRoot(Slide2 root, int id) {
          return FindShapeByIdInView(root.GetView(), id);
    }

    /// <summary>
    /// Pre-order: a group is compared against the id before its members are searched, so a group
    /// carrying the id is returned instead of a child with the same id.
    /// </summary>
    static ShapeRenderer FindShapeByIdInView(WrappedCollection2 shapes, int id) {
      ShapeRenderer result;

	    for (int i = 0; i < shapes.Count; i++) {
	        if (shapes.GetItem(i).GetPageIndex() == id)
        	    return shapes.GetItem(i);

	        if (shapes.GetItem(i) is GroupShape2) {
	            result = FindShapeByIdInView(((GroupShape2)shapes.GetItem(i)).GetShapes(), id);

            	if (result != null)
          	      return result;
	        }
	    }

	    return null;
    }

    /// <summary>
    /// Same traversal as FindShapeById, but it matches the GetTitle() text instead of the page
    /// index.
    /// </summary>
    public static ShapeRenderer FindShapeByName(PresentationDocument document, string name) {
	      ShapeRenderer result;
        int i, j;

        ItemCollection layouts = document.Rows();

        for (j = 0; j < layouts.Count; j++) {
            result = FindShapeByNameInRoot(layouts.GetItem(j), name);

            if (result != null)
	              return result;
        }

        layouts = document.Columns();

        for (i = 0; i < layouts.Count; i++) {
	          result = FindShapeByNameInRoot(layouts.GetItem(i), name);

            if (result != null)
        	      return result;
        }

        return null;
    }

    public static ShapeRenderer FindShapeByNameInRoot(Slide2 root, string name) {
 	      return FindShapeByNameInView(root.GetView(), name);
    }

    /// <summary>
    /// String.CompareTo is culture-sensitive, so zero means equal under the current culture rather
    /// than ordinal equality.
    /// </summary>
    static ShapeRenderer FindShapeByNameInView(WrappedCollection2 shapes, string name) {
      ShapeRenderer result;

      for (int i = 0; i < shapes.Count; i++) {
          if (shapes.GetItem(i).GetTitle().CompareTo(name) == 0)
              return shapes.GetItem(i);

          if (shapes.GetItem(i) is GroupShape2) {
              result = FindShapeByNameInView(((GroupShape2)shapes.GetItem(i)).GetShapes(), name);

              if (result != null)
        	        return result;
          }
      }

      return null;
    }

    /// <summary>
    /// Master slides are searched before ordinary slides, so a master shape wins when both carry
    /// the name.
    /// </summary>
    public static Shape FindSlideShapeByName(PresentationContext context, string name) {
	      Shape shape;

        for(int i = 0; i < context.GetMasters().Count; i++) {
            shape = FindSlideShapeByNameInSlide(context.GetMasters()[i] as MasterSlide, name);

            if (shape != null)
        	      return shape;
        }

        for(int i = 0; i < context.GetSlides().Count; i++) {
            shape = FindSlideShapeByNameInSlide(context.GetSlides()[i] as LoadedSlide, name);

            if (shape != null)
        	      return shape;
        }

	      return null;
    }

    public static Shape FindSlideShapeByNameInSlide(ActiveSlide slide, string name) {
	      return FindSlideShapeByNameInCollection(slide.Shapes, name);
    }

    /// <summary>
    /// Matches on AlternativeText. A group is tested itself before its nested Shapes are searched.
    /// </summary>
    static Shape FindSlideShapeByNameInCollection(ShapeCollection shapes, string name) {
      Shape shape;
	    for (int i = 0; i < shapes.Count; i++) {
	        shape = shapes[i] as Shape;

          if (shape.AlternativeText.CompareTo(name) == 0)
        	    return shape;

          if (shape is GroupShape) {
	            shape = FindSlideShapeByNameInCollection(((GroupShape)shape).Shapes, name);

            if (shape != null)
          	      return shape;
            }
	    }

	    return null;
    }

    /// <summary>
    /// Covers only the given collection and its nested groups, not the whole presentation, and
    /// compares the unsigned ShapeId exactly.
    /// </summary>
    static internal Shape FindShapeByIdInCollection(ShapeCollection shapes, UInt32 shapeId) {
      Shape shape;
	    for (int i = 0; i < shapes.Count; i++) {
	        shape = shapes[i] as Shape;

          if (shape.ShapeId == shapeId)
        	    return shape;

          if (shape is GroupShape) {
	            shape = FindShapeByIdInCollection(((GroupShape)shape).Shapes, shapeId);

            if (shape != null)
          	      return shape;
            }
	    }

	    return null;
    }

    /// <summary>
    /// Result order is: all Rows views (only when includeRows is true), then, for each Columns
    /// root, its handlers followed by its view. With includeRows false, the Rows roots contribute
    /// nothing.
    /// </summary>
    public static IRenderable[] CollectShapeArrays(PresentationDocument document, bool includeRows) {
 	      ItemCollection layouts;
        int j;
        int x;
	      ArrayList arrayList = new ArrayList();

	      if (includeRows) {
	          layouts = document.Rows();

            for (j = 0; j < layouts.Count; j++) {
            	  CollectViewRenderables(layouts.GetItem(j).GetView(), arrayList);
	          }
        }

	      layouts = document.Columns();

        for (x = 0; x < layouts.Count; x++) {
            CollectHandlerRenderables(layouts.GetItem(x).GetHandlers(), arrayList);
            CollectViewRenderables(layouts.GetItem(x).GetView(), arrayList);
        }

	      return (IRenderable[])arrayList.ToArray(typeof(IRenderable));
    }

    /// <summary>
    /// Single-root variant giving the same order as one Columns root in CollectShapeArrays:
    /// handlers first, then view bodies.
    /// </summary>
    public static IRenderable[] CollectRootShapes(Slide2 root) {
	      ArrayList arrayList = new ArrayList();

        CollectHandlerRenderables(root.GetHandlers(), arrayList);

        CollectViewRenderables(root.GetView(), arrayList);

	      return (IRenderable[])arrayList.ToArray(typeof(IRenderable));
    }

    /// <summary>
    /// Reads only the fixed slots 0 through 7. Slots whose item is not an IRenderable are skipped,
    /// so anything beyond slot 7 is never collected.
    /// </summary>
    static void CollectHandlerRenderables(CollectionWrapper handlers, IList list) {

	      IRenderable spPlaceholder;
	      for (int i = 0; i < 8; i++) {
	          spPlaceholder = handlers.Item(i) as IRenderable;

	          if (spPlaceholder == null)
	              continue;

	          list.Add(spPlaceholder);
	      }
    }

    /// <summary>
    /// Groups are flattened but never added themselves; only non-null GetBody() results of leaf
    /// items reach the list.
    /// </summary>
    static void CollectViewRenderables(WrappedCollection2 shapes, IList list) {
	      for (int i = 0; i < shapes.Count; i++) {
              if (shapes.GetItem(i) is GroupShape2) {
		              CollectViewRenderables(((GroupShape2)shapes.GetItem(i)).GetShapes(), list);
		              continue;
	          }

	          IRenderable spPlaceholder = shapes.GetItem(i).GetBody();

            if (spPlaceholder != null)
                list.Add(spPlaceholder);
	      }
    }

    /// <summary>
    /// With includeMasters set, the masters' text frames come first in the array, ahead of every
    /// slide's frames.
    /// </summary>
    public static TextFrame2[] CollectSlideShapes(PresentationContext context, bool includeMasters) {
 	      ArrayList shapes = new ArrayList();
        int i;

        if (includeMasters) {
            for (i = 0; i < context.GetMasters().Count; i++) {
        	      // The as-cast followed by .Shapes means every master entry has to be a
        	      // MasterSlide here.
        	      CollectTextFrames((context.GetMasters()[i] as MasterSlide).Shapes, shapes);
            }
        }

        for (i = 0; i < context.GetSlides().Count; i++) {
    	      CollectTextFrames(context.GetSlides()[i].Shapes, shapes);
        }

	      return (TextFrame2[])shapes.ToArray(typeof(TextFrame2));
    }

    public static TextFrame2[] CollectSlideShapeArray(ActiveSlide slide) {
	      ArrayList shapes = new ArrayList();
	      CollectTextFrames(slide.Shapes, shapes);

	      return (TextFrame2[])shapes.ToArray(typeof(TextFrame2));
    }

    /// <summary>
    /// Handles three kinds of entries: groups are recursed into, a LayoutHolder contributes its
    /// text frame if that is a TextFrame2, and a CellGrid contributes each cell's frame. Other
    /// shapes are ignored.
    /// </summary>
    static void CollectTextFrames(ShapeCollection shapes, IList list) {
	      LayoutHolder holder;
	      TextFrame2 textFrame;
	      CellGrid grid;

        for (int i = 0; i < shapes.Count; i++) {
            if (shapes[i] is GroupShape) {
                CollectTextFrames(((GroupShape)shapes[i]).Shapes, list);
                continue;
            }

            holder = shapes[i] as LayoutHolder;

            if (holder != null) {
                textFrame = holder.GetTextFrame() as TextFrame2;

                if (textFrame != null)
                    list.Add(textFrame);
                // Skips the CellGrid check, so a LayoutHolder whose frame is not a TextFrame2
                // simply contributes nothing.
                continue;
            }

            grid = shapes[i] as CellGrid;

            if (grid == null)
                continue;

            // Cells are added row by row. With 2 rows and 3 columns, the order is (0,0), (0,1),
            // (0,2), (1,0), (1,1), (1,2). Cells whose TextFrame is null are left out.
            for (int j = 0; j < grid.GetRows().Count; j++) {
                for (int k = 0; k < grid.GetColumns().Count; k++) {
                    Spire.Presentation.Cell cell = grid.GetRows()[j].GetCell(k);

                    if (cell.TextFrame == null)
                        continue;

                    list.Add(cell.TextFrame);
                }
            }
	      }
    }

    /// <summary>
    /// Unlike FindShapeById, this checks only the top level of each view: group items are neither
    /// matched nor entered. Columns roots are skipped unless IsEnabled() is true, while Rows roots
    /// are always searched.
    /// </summary>
    internal static ShapeRenderer FindShapeByIdAcrossSlides(PresentationDocument document, int id) {
	      ItemCollection layouts;
        int i, j, k;

        layouts = document.Rows();

        for (j = 0; j < layouts.Count; j++) {
            for (k = 0; k < layouts.GetItem(j).GetView().Count; k++) {
                if ((layouts.GetItem(j).GetView().GetItem(k) is GroupShape2) == false) {
                    if (layouts.GetItem(j).GetView().GetItem(k).GetPageIndex() == id)
                        return layouts.GetItem(j).GetView().GetItem(k);
                }
            }
        }

        layouts = document.Columns();

        for (i = 0; i < layouts.Count; i++) {
            if (!layouts.GetItem(i).IsEnabled())
                continue;

            for (k = 0; k < layouts.GetItem(i).GetView().Count; k++) {
                if ((layouts.GetItem(i).GetView().GetItem(k) is GroupShape2) == false) {
                    if (layouts.GetItem(i).GetView().GetItem(k).GetPageIndex() == id)
                        return layouts.GetItem(i).GetView().GetItem(k);
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Builds a SortedList ordered by GetPageIndex(), covering leaf items from Rows views and then
    /// Columns views. Groups are entered but not stored.
    /// </summary>
    internal static SortedList BuildShapeIndex(PresentationDocument document) {
	      SortedList list = new SortedList();

       	  ItemCollection layouts = document.Rows();
        int i, j;

        for (i = 0; i < layouts.Count; i++) {
            AddToIndex(list, layouts.GetItem(i).GetView());
        }

       	layouts = document.Columns();

        for (j = 0; j < layouts.Count; j++) {
            AddToIndex(list, layouts.GetItem(j).GetView());
        }

	      return list;
    }

    /// <summary>
    /// Same index as BuildShapeIndex, restricted to one root's view.
    /// </summary>
    internal static SortedList BuildRootShapeIndex(Slide2 root) {
 	      SortedList list = new SortedList();
        AddToIndex(list, root.GetView());

	      return list;
    }

    static void AddToIndex(SortedList index, WrappedCollection2 shapes) {

	      for (int i = 0; i < shapes.Count; i++) {
	          if (shapes.GetItem(i) is GroupShape2) {
		            AddToIndex(index, ((GroupShape2)shapes.GetItem(i)).GetShapes());
		            continue;
	          }

	          // Indexer assignment replaces an existing key rather than throwing as Add would. If
	          // two leaves share key 5, the one visited last is kept, so a Columns item overrides
	          // a Rows item.
	          index[shapes.GetItem(i).GetPageIndex()] = shapes.GetItem(i);
	      }
    }

    /// <summary>
    /// Unlike the index, this keeps every item, groups included, and keeps duplicates, in
    /// Rows-then-Columns order.
    /// </summary>
    internal static ArrayList CollectShapeList(PresentationDocument document) {
	      ArrayList arrayList = new ArrayList();
	      ItemCollection layouts;
        int i, j;

        layouts = document.Rows();

        for (i = 0; i < layouts.Count; i++) {
            AddToList(arrayList, layouts.GetItem(i).GetView());
        }

        layouts = document.Columns();

        for (j = 0; j < layouts.Count; j++) {
            AddToList(arrayList, layouts.GetItem(j).GetView());
        }

	      return arrayList;
    }

    /// <summary>
    /// Pre-order: each group is added before its members, so a group always precedes its
    /// descendants in the list.
    /// </summary>
    static void AddToList(ArrayList list, WrappedCollection2 shapes) {

	      for (int i = 0; i < shapes.Count; i++) {
	          list.Add(shapes.GetItem(i));

	          if (shapes.GetItem(i) is GroupShape2)
		            AddToList(list, ((GroupShape2)shapes.GetItem(i)).GetShapes());
	      }
    }
}
