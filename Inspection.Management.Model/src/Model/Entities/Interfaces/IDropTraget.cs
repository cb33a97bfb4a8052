/*
 * Exposes a settable CanDrop flag and a method that receives a list of ImageDetails.
 */
using Inspection.Management.Model.Entities.Shared;
using System.Collections.Generic;

namespace Inspection.Management.Model.Entities.Interfaces
{
    public interface IDropTraget
    {
        bool CanDrop { get; set; }
        void DropedImageItems(List<ImageDetails> imageList);
    }
}
