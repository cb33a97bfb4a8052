/*
 * Wraps a template question together with one attached document for display as a tile. The
 * constructor picks the tile image: pdf, csv, txt, Word and Excel extensions get a fixed icon, and
 * anything else with base64 content is decoded into an image. If neither applies, Source stays
 * null. Dropped files are passed on through ImagesDropped with this wrapper as sender, and the
 * wrapper stores nothing from them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Inspection.Management.Common;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Entities.Interfaces;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Models.Entities.Wrappers;
using Xamarin.Forms;

namespace Inspection.Management.Model.Entities.Wrappers
{
    public class PhotographDetailsWrapper : BaseEntityWrapper<InspectionTemplateSectionDetails>, IDropTraget
    {
        /// <summary>
        /// Receives this wrapper and the dropped images; it does nothing unless a caller assigns
        /// it.
        /// </summary>
        public Action<PhotographDetailsWrapper, List<ImageDetails>> ImagesDropped;
        private bool _IsFromManageFindings;
        private string _ImageViewFace;
        private bool _IsAddItem;
        private ImageSource _Source;
        private DocAttachment _ImageDetails;
        private string _VsdId;
        private bool _CanDrop;

        public bool IsUWP => Device.RuntimePlatform == "UWP";
        public bool IsFromManageFindings
        {
            get { return _IsFromManageFindings; }
            set { SetProperty(ref _IsFromManageFindings, value); }
        }

        public string ImageViewFace
        {
            get { return _ImageViewFace; }
            set { SetProperty(ref _ImageViewFace, value); }
        }

        public bool IsAddItem
        {
            get { return _IsAddItem; }
            set { SetProperty(ref _IsAddItem, value); }
        }

        public ImageSource Source
        {
            get { return _Source; }
            set { SetProperty(ref _Source, value); }
        }

        public DocAttachment ImageDetails
        {
            get { return _ImageDetails; }
            set { SetProperty(ref _ImageDetails, value); }
        }

        public string VsdId
        {
            get { return _VsdId; }
            set { SetProperty(ref _VsdId, value); }
        }

        public bool CanDrop
        {
            get { return _CanDrop; }
            set { SetProperty(ref _CanDrop, value); }
        }

        public PhotographDetailsWrapper(InspectionTemplateSectionDetails entity, string vsdId, DocAttachment imageDetails, bool candrop = false) : base(entity)
        {
            CanDrop = candrop;
            ImageViewFace = entity?.Description;
            ImageDetails = imageDetails;
            VsdId = vsdId;
            // A missing attachment is replaced by an empty one, so the checks below and bindings
            // on ImageDetails never see null.
            if (ImageDetails == null)
            {
                ImageDetails = new DocAttachment();
            }
            // Extensions are compared in lower case, so ".PDF" also matches. The first matching
            // branch wins, and a document with a known extension never has its content decoded.
            if (!string.IsNullOrWhiteSpace(ImageDetails.FileExtension) && ImageDetails.FileExtension.ToLower().Equals(".pdf"))
            {
                Source = GetDocIconByDevice(IconResources.Ic_Pdf);
            }
            else if (!string.IsNullOrWhiteSpace(ImageDetails.FileExtension) && ImageDetails.FileExtension.ToLower().Equals(".csv"))
            {
                Source = GetDocIconByDevice(IconResources.Ic_Csv);
            }
            else if (!string.IsNullOrWhiteSpace(ImageDetails.FileExtension) && ImageDetails.FileExtension.ToLower().Equals(".txt"))
            {
                Source = GetDocIconByDevice(IconResources.Ic_Txt);
            }
            else if (!string.IsNullOrWhiteSpace(ImageDetails.FileExtension) && (ImageDetails.FileExtension.ToLower().Equals(".doc") || ImageDetails.FileExtension.ToLower().Equals(".docx")))
            {
                Source = GetDocIconByDevice(IconResources.Ic_doc);
            }
            else if (!string.IsNullOrWhiteSpace(ImageDetails.FileExtension) && (ImageDetails.FileExtension.ToLower().Equals(".xls") || ImageDetails.FileExtension.ToLower().Equals(".xlsx")))
            {
                Source = GetDocIconByDevice(IconResources.Ic_Xls);
            }
            else if (!string.IsNullOrEmpty(ImageDetails.DocInString))
            {
                var bytes = Convert.FromBase64String(ImageDetails.DocInString);

                Source = ImageSource.FromStream(() => new MemoryStream(bytes));
            }
          }
        /// <summary>
        /// On UWP the icon becomes a path "Assets/&lt;name&gt;.png"; on other platforms the name is
        /// returned as given.
        /// </summary>
        private string GetDocIconByDevice(string StrSource)
        {
            if (Device.RuntimePlatform == "UWP")
                return "Assets/" + StrSource + ".png";
            else
                return StrSource;
        }
        /// <summary>
        /// A null or empty list is ignored and no callback is raised.
        /// </summary>
        public void DropedImageItems(List<ImageDetails> imageList)
        {
            if (imageList != null && imageList.Any())
            {
                ImagesDropped?.Invoke(this, imageList);
            }
        }
    }
}
