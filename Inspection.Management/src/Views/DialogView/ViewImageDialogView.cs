/*
 * Saves the image editor's current picture when Save is clicked. It writes the picture as JPEG to
 * a file in local app data, reads the bytes back, and passes them to the bound IEditedImageSave
 * model. It then deletes the file. Failures go to the model's Error method.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Inspection.Management.Model.Entities.Interfaces;
using Telerik.XamarinForms.ImageEditor;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views.DialogView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewImageDialogView : ContentView
    {
        public ViewImageDialogView()
        {
            InitializeComponent();
        }
        private void SaveButton_Clicked(object sender, EventArgs e)
        {
            // The handler does not await the save; exceptions are caught inside saveEditiedImage,
            // so none escape here.
            Task.WhenAll(saveEditiedImage());
        }
        private async Task saveEditiedImage()
        {
            IEditedImageSave _model = this.BindingContext as IEditedImageSave;
            try
            {
                var folderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                var filePath = Path.Combine(folderPath, "EditedImage" + _model.FileExtension);
                using (FileStream fileStream = System.IO.File.Create(filePath))
                {
                    await this.imageEditor.SaveAsync(fileStream, ImageFormat.Jpeg, 1);
                }
                // The bytes are read only after the using block has closed the stream, so the
                // written image is complete.
                byte[] newbytes = System.IO.File.ReadAllBytes(filePath);
                if (_model != null && newbytes != null && newbytes.Length > 0)
                {
                    _model.SaveEditedImageinBytes(newbytes);
                }
                // This step is reached only when all earlier steps succeed.
                if (File.Exists(filePath))
                    File.Delete(filePath);
                
            }
            catch (Exception ex)
            {
                // Only the message reaches the model; without a bound model the error is dropped.
                _model?.Error(ex.Message);
            }
           
        }
    }
}
