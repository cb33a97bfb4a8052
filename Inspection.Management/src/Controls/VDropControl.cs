using System.Collections.Generic;
using FFImageLoading.Forms;
using Inspection.Management.Model.Entities.Interfaces;
using Inspection.Management.Model.Entities.Shared;

namespace Inspection.Management.Controls
{
    /// <summary>
    /// An image that images can be dropped on: the platform heads hand the dropped images to the control's
    /// binding context when it is a drop target that can take them.
    /// </summary>
    public class VDropControl : CachedImage, IDropTraget
    {
        public bool CanDrop
        {
            get => BindingContext is IDropTraget dropTraget && dropTraget.CanDrop;
            set
            {
                if (BindingContext is IDropTraget dropTraget)
                    dropTraget.CanDrop = value;
            }
        }

        public void DropedImageItems(List<ImageDetails> imageList)
        {
            if (BindingContext is IDropTraget dropTraget && dropTraget.CanDrop)
                dropTraget.DropedImageItems(imageList);
        }
    }
}
