/*
 * Abstract base for a container of shape renderers tied to a presentation document, with
 * subclasses supplying records, size, colours, attributes, shapes and copies. The constructor
 * takes the layout node from the document and makes itself the owner of its View collection, which
 * the lookup methods scan in order. ReorderShape changes z-order by swapping entries in a list of
 * items, searching nested shape containers too. CollectElements gathers SlideTiming entries, which
 * RegisterHandlers then turns into PresentationShape or ChangeHandler entries in Handlers.
 */
using System.Collections;
using System.Drawing;

internal abstract class ItemContainer3
{
  internal PresentationDocument Context;
  internal ContainerNode2 Layout;
  internal FormatSettings Format;
  internal EffectTiming2 Host;
  internal NamedCollectionView Canvas;

  internal abstract RecordBase GetRecord();

  internal abstract Size GetSize();

  public abstract uint ColorCount();

  public abstract Color ColorAt(int index);

  internal abstract ItemContainer3 CreateCopy();

  internal abstract AttributeValue GetAttribute(ItemKind3 kind, short id);

  internal abstract ShapeRenderer GetShape(int id);

  internal ItemContainer3(PresentationDocument param1)
  {
    this.Context = param1;
    // The cast uses as, so Layout is null when bfl(1000) does not return a ContainerNode2.
    this.Layout = this.Context.Presentation().bfl(1000) as ContainerNode2;
    // Field initializers run before this body, so View already exists when it is pointed back at
    // this container.
    this.View.suv = this;
  }

  internal CollectionWrapper Handlers = new CollectionWrapper();

  internal WrappedCollection2 View = new WrappedCollection2();

  internal virtual void UpdateItems(WrappedCollection2 param1, bool param2)
  {
  }

  public virtual bool IsEnabled() => false;

  /// <summary>
  /// Moves the shape's parent group one step or all the way within the list by swapping neighbours.
  /// Index 0 is never matched or swapped, so the first entry stays put: with five entries and a
  /// match at 2, BringToFront ends it at 4 and SendToBack at 1.
  /// </summary>
  internal virtual void ReorderShape(SerializedArrayList param1, ShapeRenderer param2, SortOrder2 param3)
  {
    // A null list means the top-level items of the Host's payload.
    if (param1 == null)
      param1 = this.Host.Payload().ovn().GetItems();
    for (int index = 1; index < param1.Count; ++index)
    {
      if (param1[index] == (object) param2.GetParentGroup())
      {
        switch (param3)
        {
          case SortOrder2.BringForward:
            if (index < param1.Count - 1)
            {
              object obj = param1[index + 1];
              param1[index + 1] = param1[index];
              param1[index] = obj;
            }
            break;
          case SortOrder2.BringToFront:
            for (int index1 = index; index1 < param1.Count - 1; ++index1)
            {
              object obj = param1[index1 + 1];
              param1[index1 + 1] = param1[index1];
              param1[index1] = obj;
            }
            break;
          case SortOrder2.SendBackward:
            if (index > 1)
            {
              object obj = param1[index - 1];
              param1[index - 1] = param1[index];
              param1[index] = obj;
            }
            break;
          case SortOrder2.SendToBack:
            for (int index2 = index; index2 > 1; --index2)
            {
              object obj = param1[index2 - 1];
              param1[index2 - 1] = param1[index2];
              param1[index2] = obj;
            }
            break;
        }
        return;
      }
      // A match inside a nested list reorders only that list, and the outer loop keeps scanning
      // afterwards.
      if (param1[index] is ShapeContainer)
        this.ReorderShape(((ShapeContainer) param1[index]).GetItems(), param2, param3);
    }
  }

  public PresentationDocument GetContext() => this.Context;

  public Color GetSchemeColor(ColorScheme4 param1) => this.ColorAt((int) param1);

  public WrappedCollection2 GetView() => this.View;

  public CollectionWrapper GetHandlers() => this.Handlers;

  public FormatSettings GetFormat() => this.Format;

  internal ShapeRenderer FindItemById(int param1)
  {
    for (int index = 0; index < this.GetView().get_Count(); ++index)
    {
      if (this.GetView().svh(index).GetPageIndex() == param1)
        return this.GetView().svh(index);
    }
    return (ShapeRenderer) null;
  }

  internal ShapeRenderer LookupShape(int param1) => this.GetView().svi(param1);

  internal ShapeRenderer FindItemByKey(int param1)
  {
    for (int index = 0; index < this.GetView().get_Count(); ++index)
    {
      ShapeRenderer shape = this.GetView().svh(index);
      // Each link of the chain is null-checked, so shapes lacking a parent group, fonts or kru()
      // result are skipped rather than throwing.
      if (shape.GetParentGroup() != null && shape.GetParentGroup().GetFonts() != null && shape.GetParentGroup().GetFonts().kru() != null && shape.GetParentGroup().GetFonts().kru().klt() == param1)
        return this.GetView().svh(index);
    }
    return (ShapeRenderer) null;
  }

  /// <summary>
  /// First pass wants an exact tzn() match among animated shapes; the second accepts any animated
  /// shape whose code shares the key's group, 0 and 6 forming one and 1, 2, 4, 5, 7 and 8 the
  /// other. Key 6 with only a code-0 shape returns it, while a key such as 3 only matches exactly.
  /// </summary>
  internal ShapeRenderer FindTarget(int param1)
  {
    for (int index = 0; index < this.GetView().get_Count(); ++index)
    {
      ShapeRenderer shape = this.GetView().svh(index);
      if (shape.HasAnimation() && shape.GetParentGroup() != null && shape.GetParentGroup().GetRenderer() != null && shape.GetParentGroup().GetRenderer().Payload() != null && shape.GetParentGroup().GetRenderer().Payload().tzn() == param1)
        return this.GetView().svh(index);
    }
    bool keyIsMain = param1 == 0 || param1 == 6;
    bool keyIsOther = param1 == 1 || param1 == 2 || param1 == 4 || param1 == 5 || param1 == 7 || param1 == 8;
    for (int index = 0; index < this.GetView().get_Count(); ++index)
    {
      ShapeRenderer shape = this.GetView().svh(index);
      if (shape.HasAnimation() && shape.GetParentGroup() != null && shape.GetParentGroup().GetRenderer() != null && shape.GetParentGroup().GetRenderer().Payload() != null)
      {
        int kind = shape.GetParentGroup().GetRenderer().Payload().tzn();
        bool kindIsMain = kind == 0 || kind == 6;
        bool kindIsOther = kind == 1 || kind == 2 || kind == 4 || kind == 5 || kind == 7 || kind == 8;
        if (kindIsMain && keyIsMain || kindIsOther && keyIsOther)
          return shape;
      }
    }
    return (ShapeRenderer) null;
  }

  /// <summary>
  /// Only the first top-level ShapeContainer is read, and other top-level entries are ignored.
  /// Without one the list is empty; inside it, timings are collected depth first in order.
  /// </summary>
  internal ArrayList CollectElements(SerializedArrayList param1)
  {
    ArrayList arrayList = new ArrayList();
    SerializedArrayList nested = (SerializedArrayList) null;
    for (int index = 0; index < param1.Count; ++index)
    {
      if (param1[index] is ShapeContainer)
      {
        nested = ((ShapeContainer) param1[index]).GetItems();
        break;
      }
    }
    if (nested == null)
      return arrayList;
    for (int index = 0; index < nested.Count; ++index)
    {
      if (nested[index] is SlideTiming)
        arrayList.Add(nested[index]);
      else if (nested[index] is ShapeContainer)
        ItemContainer3.CollectNested(arrayList, nested[index] as ShapeContainer);
    }
    return arrayList;
  }

  private static void CollectNested(ArrayList param1, ShapeContainer param2)
  {
    if (param2 == null)
      return;
    for (int index = 0; index < param2.GetItems().Count; ++index)
    {
      if (param2.GetItems()[index] is SlideTiming)
        param1.Add(param2.GetItems()[index]);
      else if (param2.GetItems()[index] is ShapeContainer)
        ItemContainer3.CollectNested(param1, param2.GetItems()[index] as ShapeContainer);
    }
  }

  /// <summary>
  /// param1 holds ItemContainer2 entries by position and param2 the timings. Timings lacking a
  /// client textbox record, or whose record's bxg().krc() is false, are skipped.
  /// </summary>
  internal void RegisterHandlers(ArrayList param1, ArrayList param2)
  {
    for (int index = 0; index < param2.Count; ++index)
    {
      SlideTiming timing = param2[index] as SlideTiming;
      if (timing == null)
        continue;
      EmbeddedDataRecord record = (EmbeddedDataRecord) timing.__n5feceb66ffc86f38d952786c(ElementCode.ClientTextbox);
      if (record == null || !record.bxg().krc())
        continue;
      ItemContainer2 container;
      // Reuses the first container already attached to the record's payload, or creates, binds and
      // attaches one so later calls find it.
      if (record.Payload().tzi.Count > 0)
      {
        container = (ItemContainer2) record.Payload().tzi[0];
      }
      else
      {
        container = new ItemContainer2();
        container.Container(record.Payload());
        record.Payload().tzi.Add((object) container);
      }
      ExtraData extraData = (ExtraData) container.FindItemOfType(typeof (ExtraData));
      CounterRecord2 counter = (CounterRecord2) container.FindItemOfType(typeof (CounterRecord2));
      // With ExtraData and a nonzero klt(), the handler is keyed by klu(); otherwise a
      // CounterRecord2 value picks param1 at that position, as value 2 uses param1[2]. A
      // BindingAttribute decides which handler type is built.
      if (extraData != null && timing.GetFonts() != null && timing.GetFonts().kru() != null && timing.GetFonts().kru().klt() != 0)
      {
        if (container.FindItemOfType(typeof (BindingAttribute)) != null)
          this.Handlers.Item(timing.GetFonts().kru().klu(), new PresentationShape(this, container, timing));
        else
          this.Handlers.Item(timing.GetFonts().kru().klu(), new ChangeHandler(this, container, timing));
      }
      else if (counter != null)
      {
        // A counter value that is negative or not below param1.Count adds no handler.
        for (int position = 0; position < param1.Count; ++position)
        {
          if (counter.PayloadValue() != position)
            continue;
          ItemContainer2 item = (ItemContainer2) param1[position];
          if (item.FindItemOfType(typeof (BindingAttribute)) != null)
            this.Handlers.Item(position, new PresentationShape(this, item, timing));
          else
            this.Handlers.Item(position, new ChangeHandler(this, item, timing));
        }
      }
    }
  }

  /// <summary>
  /// Acts only on GroupShape2 entries in the view; other renderer types are left alone.
  /// </summary>
  internal virtual void DisposeItems()
  {
    for (int index = 0; index < this.GetView().get_Count(); ++index)
    {
      GroupShape2 group = this.GetView().svh(index) as GroupShape2;
      if (group != null)
        group.__n5feceb66ffc86f38d952786c();
    }
  }

  /// <summary>
  /// Normalizes the children of each GroupShape2 in the view and skips other renderer types.
  /// </summary>
  internal virtual void CloseItems()
  {
    for (int index = 0; index < this.GetView().get_Count(); ++index)
    {
      GroupShape2 group = this.GetView().svh(index) as GroupShape2;
      if (group != null)
        group.NormalizeChildren();
    }
  }
}
