/// <summary>
/// Holds a WorkbookContext2 inside a shape whose base is built with RecordKind2.None2 and the
/// environment passed twice. Both accessors return the same held instance. CopyFrom copies the base
/// part first, then has the held context copy from the source's context.
/// </summary>
internal class WorkbookContextShape : sprẤ
	{

        #region Fields

        private WorkbookContext2 workbookContext;

        #endregion

        #region Constructors

        internal WorkbookContextShape(sprᩰ environment, WorkbookContext2 context)
            : base(environment, RecordKind2.None2, environment)
        {
            workbookContext = context;
        }

        #endregion

        #region Internal Methods

        internal WorkbookContext2 InnerRecord() {
            return workbookContext;
        }

        public WorkbookContext2 PublicRecord() {
            return workbookContext;
        }

        internal void CopyFrom(WorkbookContextShape source, CopyContext copyContext) {
            base.CopyFrom(source, copyContext);
            workbookContext.ᜀ(source.workbookContext, copyContext);
        }

        #endregion
    }
