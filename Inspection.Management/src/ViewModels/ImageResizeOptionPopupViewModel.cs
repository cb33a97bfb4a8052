/*
 * Backs a dialog that lists four image resize options and returns the one picked. OnDialogOpened
 * builds the list and tags the entry that matches the DefaultImageOption parameter with "
 * (Default)". The selection command puts the chosen string into the close parameters under the
 * same key and closes the dialog.
 */
using Inspection.Management.Common;
using Inspection.Management.Model.Enums;
using Inspection.Management.Models.Helper;
using Inspection.Management.Services;
using Inspection.Management.ViewModels.Base;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace Inspection.Management.ViewModels
{
    public class ImageResizeOptionPopupViewModel : BaseDialogViewModel
    {
        #region private Members
        /// <summary>
        /// Replaced by a new collection each time the dialog opens.
        /// </summary>
        private ObservableCollection<string> _ResizeList = new ObservableCollection<string>();

        #endregion

        #region public Members
        public ObservableCollection<string> ResizeList
        {
            get { return _ResizeList; }
            set { SetProperty(ref _ResizeList, value); }
        }
        #endregion

        #region Constructors
        public ImageResizeOptionPopupViewModel(
                                   ISecurityService securityService,
                                   INavigationService navigationService,
                                   IExceptionService exceptionService,
                                   IConnectivityService connectivityService)
        : base(
               securityService,
               navigationService,
               exceptionService,
               connectivityService)
        {

        }
        #endregion


        #region Commands


        DelegateCommand<string> _ReSizeSelectionChangedCommand;
        public DelegateCommand<string> ReSizeSelectionChangedCommand =>
            _ReSizeSelectionChangedCommand ?? (_ReSizeSelectionChangedCommand = new DelegateCommand<string>(ExecuteReSizeSelectionChangedCommand));

        #endregion


        #region Public Method
        /// <inheritdoc />
        public override void OnDialogOpened(IDialogParameters parameters)
        {
            // With no parameters or no DefaultImageOption key, imagefilter stays null and no entry
            // is tagged.
            string imagefilter = null;
            if (parameters != null && parameters.Any())
            {
                if (parameters.ContainsKey(NavigationParams.DefaultImageOption))
                {
                    imagefilter = parameters.GetValue<string>(NavigationParams.DefaultImageOption);
                }
            }
            var res0 = ImageResizeOptions.Very_small.ToString();
            if (imagefilter == res0)
            {
                res0 = res0 + " (Default)";
            }
            var res1 = ImageResizeOptions.Small.ToString();
            if (imagefilter == res1)
            {
                res1 = res1 + " (Default)";
            }
            var res2 = ImageResizeOptions.Medium.ToString();
            if (imagefilter == res2)
            {
                res2 = res2 + " (Default)";
            }
            // Large is labelled by its EnumHelper key value rather than its enum name, and the
            // default is compared against that value.
            var res3 = EnumHelper.GetKeyValue(ImageResizeOptions.Large).ToString();
            if (imagefilter == res3)
            {
                res3 = res3 + " (Default)";
            }

            // Worked example: with DefaultImageOption equal to "Small" the list reads Very_small,
            // "Small (Default)", Medium, then the Large key value; a value matching none of the
            // four tags nothing.
            ResizeList = new ObservableCollection<string>();
            ResizeList.Add(res0);
            ResizeList.Add(res1);
            ResizeList.Add(res2);
            ResizeList.Add(res3);
        }
        #endregion

        #region privatemethod

        /// <summary>
        /// The string returned is the entry as displayed, so picking the tagged entry returns it
        /// with the " (Default)" suffix. The choice is added before CloseCommand runs, so the
        /// closing dialog carries it.
        /// </summary>
        async void ExecuteReSizeSelectionChangedCommand(string imageoption)
        {
            CloseDialogParameters.Add(NavigationParams.DefaultImageOption, imageoption);
            CloseCommand.Execute();
        }
        #endregion




    }
}
