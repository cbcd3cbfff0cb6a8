using TS.Foundation.Helper;

namespace ICareFone.ViewModel.VMDataModels.BackupDataModels
{
      /// <summary>
      /// Base for file-like backup items. Its virtual display properties are getter-only and never
      /// assigned here, so they read null unless a subclass overrides them.
      /// </summary>
      public class BackupFileInfo : SelectableItemBase
    {
        public virtual string Name { get; }
        public virtual string Duration { get; set; }
        public virtual string Format { get; }
        public virtual string Size { get; }

        public virtual string ThumbnailPath { get; }
    }
}
