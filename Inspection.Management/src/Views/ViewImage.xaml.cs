using Inspection.Management.Model.Entities.Interfaces;
using System;
using System.IO;
using System.Threading.Tasks;
using Telerik.XamarinForms.ImageEditor;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewImage
    {
        public ViewImage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Event handler for the save button method
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SaveButton_Clicked(object sender, EventArgs e)
        {
            // The save is started without being awaited, so this handler returns before the image
            // is written.
            Task.WhenAll(this.saveEditiedImage());
        }

        /// <summary>
        /// Method to save the edited image.
        /// The edited image is written to a temporary file and its bytes are passed to the binding context.
        /// </summary>
        /// <returns></returns>
        private async Task saveEditiedImage()
        {
            //Retrives the image deatils using binding context
            IEditedImageSave ImageDetails = BindingContext as IEditedImageSave;

            try
            {
                string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                // The file name is fixed per extension, so each save overwrites the previous
                // temporary file.
                string filePath = Path.Combine(folderPath, $"EditedImage{ImageDetails.FileExtension}");

                // The stream must be closed before the file is read back below, so the read sees
                // the whole image.
                using (var fileStream = File.Create(filePath))
                {
                    // Always encoded as JPEG at full quality (1.0), whatever extension the file
                    // name has.
                    await this.imageEditor.SaveAsync(fileStream, ImageFormat.Jpeg, 1.0);
                }

                byte[] newbytes = File.ReadAllBytes(filePath);
              
                //Sending the edited image bytes to the binding context.
                if (ImageDetails != null && newbytes != null && newbytes.Length > 0)
                {
                    ImageDetails.SaveEditedImageinBytes(newbytes);
                }

                //Deletes the locally saved image after the saving process is completed
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
            }
            catch(Exception ex)
            {
                ImageDetails?.Error(ex.Message);
            }
        }


    }
}
