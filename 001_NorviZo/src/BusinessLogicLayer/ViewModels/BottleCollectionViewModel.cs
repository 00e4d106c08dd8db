/*
 * Drives the bottle collection form for one sample point within a sample event. Prepare stores the
 * point and event, and Initialize copies the point's date, contamination, position, notes, field
 * values, collected bottles, non-CALDEVIK count and images into bindable properties. The form has
 * two pages of two sections each: SelectedPageIndex sets _currentPage, and GetSectionItem,
 * GetItemsCount and FormItemTypeAt use it to lay out rows. Scanned bottles are kept in
 * _collectedBottles, and CollectedBottles shows only the ones not marked deleted. Done checks edit
 * permission, uploads pending photos, saves the sample point and closes with it as the result.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Logging;
using MvvmCross.ViewModels;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.Validations;
using NorviZo.BusinessLogicLayer.DTO.Form;
using NorviZo.ServiceAccessLayer;
using NorviZo.DataAccessLayer.Interfaces;
using NorviZo.Business_Logic_Layer.Utilities;
using MvvmCross;
using Plugin.Media.Abstractions;
using System.IO;
using static NorviZo.BusinessLogicLayer.Models.BusinessEntity;
using NorviZo.Extensions;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;
using static NorviZo.BusinessLogicLayer.Models.Image;
using Plugin.Geolocator.Abstractions;
using Plugin.Geolocator;
using System.Collections.Generic;
using Plugin.Media;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    public partial class BottleCollectionViewModel : ViewModelBase<Tuple<SamplePoint, SampleEvent>, SamplePoint>
    {
        /// <summary>
        /// Backing field for CollectionDateTime, always stored after conversion to local time.
        /// </summary>
        DateTime _collectionDateTime;

        /// <summary>
        /// The values match SelectedPageIndex: 0 shows the first two entries of Sections, and
        /// SetCurrentPageIndex treats any other index as RequiredBottles.
        /// </summary>
        public enum BottleCollectionPages { Details = 0, RequiredBottles = 1 };

        public DateTime CollectionDateTime
        {
            get { return _collectionDateTime; }
            set
            {
                // ToLocalTime leaves a Local value as it is, converts a Utc value, and treats an
                // Unspecified value as UTC before converting it.
                _collectionDateTime = value.ToLocalTime();
                // Keeps the text bound in CollectionDate in step with the stored date, so every
                // assignment to this property also updates the displayed field.
                this.CollectionDate.Value = _collectionDateTime.FormatDate();
            }
        }

        /// <summary>
        /// Filled in the constructor in a fixed order, and GetSectionItem depends on that order:
        /// entries 0 and 1 belong to the Details page and entries 2 and 3 to the RequiredBottles
        /// page.
        /// </summary>
        public List<FormSection<SamplePointBottleCollectionFormSectionType>> Sections { get; private set; } = new List<FormSection<SamplePointBottleCollectionFormSectionType>>();

        public ValidatingProperty<string> CollectionDate { get; private set; } = new ValidatingProperty<string>();

        public ObservableProperty<string> SamplePointName { get; private set; } = new ObservableProperty<string>();

        public ObservableProperty<string> SamplePointSoilDepth { get; private set; } = new ObservableProperty<string>();

        public ObservableProperty<bool> IsContaminated { get; private set; } = new ObservableProperty<bool>();

        /// <summary>
        /// Holds a value only while IsContaminated is true. FormItemTypeAt clears it when the flag
        /// is off.
        /// </summary>
        public ValidatingProperty<string> ReasonForContamination { get; private set; } = new ValidatingProperty<string>();

        /// <summary>
        /// Set to null when location services are unavailable. If a lookup returns no location, the
        /// previous value stays.
        /// </summary>
        public ObservableProperty<Coordinate> Position { get; private set; } = new ObservableProperty<Coordinate>();

        public ValidatingProperty<string> Notes { get; private set; } = new ValidatingProperty<string>();

        /// <summary>
        /// Each read of the property builds a new command instance. The same pattern is used by the
        /// other command properties below.
        /// </summary>
        public ICommand DoGetLocationCommand
        {
            get
            {
                return new MvxAsyncCommand(async () =>
                {
                    await GetCoordinateAsync();
                });
            }
        }

        public MvxObservableCollection<MetaFieldValues> FieldsData { get; private set; } = new MvxObservableCollection<MetaFieldValues>();

        /// <summary>
        /// Lists pending local photos first, then photos already downloaded, then photos fetched
        /// from the server during LoadImages. Indexes passed to the image commands refer to
        /// positions in this collection.
        /// </summary>
        public MvxObservableCollection<string> ImagePaths { get; private set; } = new MvxObservableCollection<string>();

        public ICommand DoRemoveImageCommand
        {
            get
            {
                return new MvxCommand<int>(async (index) => await RemoveImageAt(index));
            }
        }

        public ICommand DoAddImageCommand
        {
            get
            {
                return new MvxCommand(async () => await AddImage());
            }
        }

        public ICommand DoShowImageCommand
        {
            get
            {
                return new MvxCommand<int>(async (index) => await ShowImage(index));
            }
        }

        public ICommand DoRemoveNonCaldevikBottleCommand
        {
            get
            {
                return new MvxCommand(RemoveNonCaldevikBottle);
            }
        }

        public ICommand DoAddBottlesCommand
        {
            get
            {
                return new MvxCommand(AddBottle);
            }
        }

        public ICommand DoViewBottleChecklistCommand
        {
            get
            {
                return new MvxCommand(ViewBottleChecklist);
            }
        }

        public ICommand DoRemoveCollectedBottleCommand
        {
            get
            {
                return new MvxCommand<CollectedBottleItem>(RemoveCollectedBottle);
            }
        }

        /// <summary>
        /// Unique bottle types for the event's quote, rebuilt by ConfigureBottlesFromQuote and
        /// handed to the barcode scan screen by AddBottle.
        /// </summary>
        public List<BottleType> Bottles { get; private set; } = new List<BottleType>();

        /// <summary>
        /// Visible subset of _collectedBottles. RefreshCollectedBottles rebuilds it and leaves out
        /// items whose IsDeleted is true.
        /// </summary>
        public MvxObservableCollection<CollectedBottleItem> CollectedBottles { get; private set; } = new MvxObservableCollection<CollectedBottleItem>();

        /// <summary>
        /// Also gives the row count of the NonCaldevikBottles section, one row per bottle.
        /// </summary>
        public ObservableProperty<int> NonCaldevikBottleCount { get; private set; } = new ObservableProperty<int>(0);

        private string UserId
        {
            get { return IdentityManager.Shared.UserId; }
        }
 
		/// <summary>
		/// Holds every collected bottle item ever added, including those marked deleted. Removal
		/// only flags the item, so its info object keeps the delete status.
		/// </summary>
		readonly MvxObservableCollection<CollectedBottleItem> _collectedBottles;

        private IMvxNavigationService _navigationService;

        private SampleEventEntityManager _sampleEventManager;
        private BottleTypeEntityManager _bottleTypeManager;
        private AnalysisGroupEntityManager _analysisGroupManager;
        private AccountEntityManager _accountItemManager;
        private QuoteEntityManager _quoteItemManager;

        private readonly SamplePointSyncHelper _samplePointSyncHelper;
        /// <summary>
        /// Handles the server calls for sample point images: listing, fetching, adding and
        /// removing.
        /// </summary>
        SamplePointService _samplePointService;

        SamplePoint _samplePoint;
        SampleEvent _sampleEvent;

        private readonly IMergeConflictChecker _mergeConflictChecker;
        /// <summary>
        /// Handles local image storage, which is split into a pending (not uploaded) store and a
        /// downloaded store for each sample point, plus the bottle type images.
        /// </summary>
        IFileHelper fileHelper;

        /// <summary>
        /// Chooses which pair of Sections the table shows.
        /// </summary>
        BottleCollectionPages _currentPage;

        public int SelectedPageIndex
        {
            get { return _selectedPageIndex; }
            set
            {
                // The page must be updated before the change is raised, so that listeners reading
                // section counts see the new page.
                _selectedPageIndex = value;

                SetCurrentPageIndex(value);

                RaisePropertyChanged(() => SelectedPageIndex);
            }
        }

        int _selectedPageIndex;

        /// <summary>
        /// Resolves the entity managers and file helper from the MvvmCross IoC container, then
        /// builds the four form sections.
        /// </summary>
        public BottleCollectionViewModel(IMvxNavigationService navigationService, Business_Logic_Layer.Utilities.ILogger logger, IMergeConflictChecker mergeConflictChecker) : base(logger)
        {
            _mergeConflictChecker = mergeConflictChecker;
            _navigationService = navigationService;
            _collectedBottles = new MvxObservableCollection<CollectedBottleItem>();

            var entityManagerFactory = Mvx.IoCProvider.Resolve<IEntityManagerFactory>();

            _sampleEventManager = entityManagerFactory.Get().GetEntityManager<SampleEventEntityManager>();
            _bottleTypeManager = entityManagerFactory.Get().GetEntityManager<BottleTypeEntityManager>();
            _analysisGroupManager = entityManagerFactory.Get().GetEntityManager<AnalysisGroupEntityManager>();
            _accountItemManager = entityManagerFactory.Get().GetEntityManager<AccountEntityManager>();
            _quoteItemManager = entityManagerFactory.Get().GetEntityManager<QuoteEntityManager>();

            _samplePointSyncHelper = new SamplePointSyncHelper();

            _samplePointService = new SamplePointService(Logger);
            fileHelper = Mvx.IoCProvider.Resolve<IFileHelper>();

            // The details section has no title. The other three titles are shown in upper case.
            this.Sections.Add(new FormSection<SamplePointBottleCollectionFormSectionType>(SamplePointBottleCollectionFormSectionType.DetailsInfo));
            this.Sections.Add(new FormSection<SamplePointBottleCollectionFormSectionType>(SamplePointBottleCollectionFormSectionType.FieldData, "Field Data".ToUpper()));
            this.Sections.Add(new FormSection<SamplePointBottleCollectionFormSectionType>(SamplePointBottleCollectionFormSectionType.CollectedBottles, "CALDEVIK Bottles".ToUpper()));
            this.Sections.Add(new FormSection<SamplePointBottleCollectionFormSectionType>(SamplePointBottleCollectionFormSectionType.NonCaldevikBottles, "Non CALDEVIK Bottles".ToUpper()));
        }

        /// <summary>
        /// Needs Prepare to have run first, which MvvmCross does before Initialize. Any exception
        /// is logged and swallowed, so the form may stay only partly filled.
        /// </summary>
        public override async Task Initialize()
        {
            try
            {
                this.SamplePointName.Value = _samplePoint.Name;
                this.SamplePointSoilDepth.Value = _samplePoint.GetSoilDepthDisplayString();
                // When the point has no collection date, the current time is used.
                this.CollectionDateTime = (_samplePoint.CollectionDate.HasValue ? _samplePoint.CollectionDate.Value : DateTime.Now);
                // Becomes 0 when Additional or its MatrixId is null.
                int matrixId = (_samplePoint.Additional?.MatrixId).GetValueOrDefault();

                this.IsContaminated.Value = _samplePoint.Contamination.IsHighlyContaminated.GetValueOrDefault();

                // The reason is copied only when the point is flagged as highly contaminated, so a
                // stored reason without the flag is not shown.
                if (_samplePoint.Contamination.IsHighlyContaminated.GetValueOrDefault())
                {
                    this.ReasonForContamination.Value = _samplePoint.Contamination.Reason;
                }

                if (_samplePoint.Additional != null)
                {
                    this.Position.Value = _samplePoint.Additional.Coordinate;
                    this.Notes.Value = _samplePoint.Additional.Notes;
                }

                // Field values already stored on the point take precedence. Otherwise an empty
                // entry is created for each field defined for the point's matrix.
                if (_samplePoint.Additional?.Meta != null && _samplePoint.Additional.Meta.Fields != null && _samplePoint.Additional.Meta.Fields.Count > 0)
                {
                    FieldsData.AddRange(_samplePoint.Additional.Meta.Fields);
                }
                else
                {
                    MetaMatrixFieldDefinition metaMatrixFieldDefinition;
                    // Field definitions on the event are preferred. Otherwise the quote's
                    // definitions are used, which requires QuoteId to have a value.
                    if (_sampleEvent.SamplePointMeta != null && _sampleEvent.SamplePointMeta.Count > 0)
                    {
                        // MatrixId is compared as text. For example, matrixId 3 matches a
                        // definition whose MatrixId is "3".
                        metaMatrixFieldDefinition = _sampleEvent.SamplePointMeta.Find(m => m.MatrixId == matrixId.ToString());
                    }
                    else
                    {
                        metaMatrixFieldDefinition = _quoteItemManager.GetQuoteById(_sampleEvent.QuoteId.Value).SamplePointMeta.Find(m => m.MatrixId == matrixId.ToString());
                    }
                    
                    // If no definition matches, FieldsData stays empty and the FieldData section
                    // shows only the Photos row.
                    if (metaMatrixFieldDefinition != null)
                    foreach (var fieldDefinition in metaMatrixFieldDefinition.Fields)
                    {
                        // Each entry starts with a null value and the field's name.
                        FieldsData.Add(new MetaFieldValues((string)null, fieldDefinition.Name));
                    }
                }

                // Adds the point's stored bottle collections to _collectedBottles and refreshes
                // the visible list.
                UpdateCollectedBottles(_samplePoint.BottleCollections);

                // Requires the event's QuoteId to have a value.
                ConfigureBottlesFromQuote();

				// Without a stored count, the value stays at its initial 0.
				if (_samplePoint.UnknownCollections.HasValue)
				{
					NonCaldevikBottleCount.Value = _samplePoint.UnknownCollections.Value;
				}
                
                // Loaded last because it may download images from the server.
                await LoadImages();
            }
            catch (Exception ex)
            {
                this.Logger.Error(ex.Message, ex);
            }
        }

        public override void Prepare(Tuple<SamplePoint, SampleEvent> parameter)
        {
            // Item1 is the sample point being edited and Item2 its event. Both are needed by
            // Initialize and by nearly every other method.
            _samplePoint = parameter.Item1;
            _sampleEvent = parameter.Item2;
        }

        void RefreshCollectedBottles()
        {
            CollectedBottles.Clear();

            // An IsDeleted of null counts as not deleted.
            CollectedBottles.AddRange(_collectedBottles.Where(b => b.IsDeleted == null || b.IsDeleted == false));
        }

        /// <summary>
        /// Returns the paths of pending images the server accepted. A failed upload is left out, so
        /// that file stays in the pending store. Returns an empty list when the event or point has
        /// no server Id yet.
        /// </summary>
        private async Task<List<string>> UploadImages()
        {
            var successfullyUploadedImages = new List<string>();

            if (_sampleEvent.Id == null || _samplePoint.Id == null)
            {
                return successfullyUploadedImages;
            }

            var imagesToBeUploaded = fileHelper.GetNotUploadedImagePathsForBottleCollection(_samplePoint.Identifier());

            foreach (var image in imagesToBeUploaded)
            {
                var imageData = fileHelper.GetImageDataAtPath(image);

                bool uploaded = await _samplePointService.AddSamplePointImage(imageData, _sampleEvent.ProjectId, _sampleEvent.Id.ToString(), _samplePoint.Id.ToString());
                if (uploaded)
                {
                    successfullyUploadedImages.Add(image);
                }
            }

            return successfullyUploadedImages;
        }

        /// <summary>
        /// Fills ImagePaths from three sources in order: pending local photos, photos already
        /// downloaded, then any server image not yet downloaded.
        /// </summary>
        private async Task LoadImages()
        {
            // Add local files
            var imagePaths = fileHelper.GetNotUploadedImagePathsForBottleCollection(_samplePoint.Identifier());
            ImagePaths.AddRange(imagePaths);

            // Add files previously downloaded
            List<string> downloadedImagePaths = fileHelper.GetUploadedImagePathsForBottleCollection(_samplePoint.Identifier());
            ImagePaths.AddRange(downloadedImagePaths);

            // Download remaining files from server
            if (_sampleEvent.Id != null && _samplePoint.Id != null)
            {
                var samplePointImages = await _samplePointService.GetAllImageUrlsForSamplePoint(_sampleEvent.ProjectId, _sampleEvent.Id.ToString(), _samplePoint.Id.ToString());

                string filename;

                foreach (SamplePointImage samplePointImage in samplePointImages)
                {
                    // Used when the URL is not absolute. For example, image Id 42 gives "42.Png",
                    // because the enum name is used as is.
                    filename = samplePointImage.Id + "." + ImageTypeEnum.Png.ToString();  // sensible fallback

                    Uri uri = new Uri(samplePointImage.Url);
                    if(uri.IsAbsoluteUri)
                    {
                        string[] segments = uri.Segments;
                        filename = segments.Last();
                    }
                    
                    // Downloads the image only when no previously downloaded path ends with the
                    // same file name. Only downloaded paths are checked, not pending ones.
                    if (string.IsNullOrEmpty(downloadedImagePaths.Find(x => x.Split('/').Last() == filename)))
                    {
                        var imageData = await _samplePointService.GetImageFromUrl(samplePointImage.Url);
                        // Stored in the downloaded store for this point, so the next load finds it
                        // locally.
                        var filePath = fileHelper.SaveImageForBottleCollection(filename, _samplePoint.Identifier(), imageData);
                        ImagePaths.Add(filePath);   
                    }
                }
            }
        }

        void ConfigureBottlesFromQuote()
        {
            Bottles.Clear();

            // Requires the event's QuoteId to have a value.
            var bottles = BottleTypeHelper.GetUniqueBottlesFor(_sampleEvent.QuoteId.Value, _analysisGroupManager, _bottleTypeManager);

            Bottles.AddRange(bottles);
        }

        /// <summary>
        /// Builds the checklist rows. For each suggested bottle it pairs the recommended quantity
        /// with the number of visible collected bottles of that type. For example, a suggestion of
        /// 3 of type 7 with two collected items of Id 7 gives recommended 3 and collected 2.
        /// Deleted bottles are not counted because CollectedBottles leaves them out.
        /// </summary>
        List<SuggestedBottleItem> GetSuggestedBottles()
        {
            List<AnalysisGroupBottles> suggestedBottles = _samplePoint.GetSuggestedBottles(_analysisGroupManager);

            List<SuggestedBottleItem> bottles = new List<SuggestedBottleItem>();

            foreach (AnalysisGroupBottles suggestedBottle in suggestedBottles)
            {
                int bottleTypeId = suggestedBottle.BottleTypeId.Value;

                string imagePath = null;

                // The image path stays null when no image is stored for the bottle type.
                if (fileHelper.BottleImageExists(bottleTypeId.ToString()))
                {
                    imagePath = fileHelper.GetBottleImagePath(bottleTypeId.ToString());
                }

                int collectedCount = CollectedBottles.Count(i => i.Id == bottleTypeId);
                int recommendedCount = suggestedBottle.Quantity.Value;

                var item = new SuggestedBottleItem(_bottleTypeManager.GetBottleTypeById(bottleTypeId), recommendedCount, collectedCount, imagePath);
                bottles.Add(item);
            }

            return bottles;
        }

        /// <summary>
        /// Closes without a result and without saving anything.
        /// </summary>
        public void Cancel()
        {
            _navigationService.Close(this);
        }

        /// <summary>
        /// Order of steps: permission check, photo upload, save, then close with the saved point as
        /// the result. If the permission check fails, the form stays open with nothing uploaded or
        /// saved.
        /// </summary>
        public async Task Done()
        {
            if (!await SampleEventHelper.CheckHasSampleEventEditPermissions(_sampleEvent, true))
            {
                return;
            }

            await UploadImagesIfRequired();

            _samplePoint = await SaveSamplePoint();

            await _navigationService.Close(this, _samplePoint);
        }

        /// <summary>
        /// Does nothing when no photos are pending. Otherwise it shows the upload busy state while
        /// uploading, then deletes the local pending copies of the photos the server accepted.
        /// Photos that failed stay pending for a later attempt.
        /// </summary>
        private async Task UploadImagesIfRequired()
        {
            string identifier = _samplePoint.Identifier();
            List<string> imagesToBeUploaded = fileHelper.GetNotUploadedImagePathsForBottleCollection(identifier);

            if (imagesToBeUploaded.Count > 0)
            {
                this.BusyState.Value = Models.BusyState.Upload;

                var successfullyUploadedImages = await UploadImages();
                foreach (var image in successfullyUploadedImages)
                {
                    fileHelper.RemoveFileAtPath(image);            
                }

                this.BusyState.Value = Models.BusyState.Idle;
            }
        }
        
        /// <summary>
        /// Updates Position from the device location. When location is unavailable it clears
        /// Position and sets ErrorMessage. When the lookup returns null it leaves Position
        /// unchanged.
        /// </summary>
        async Task GetCoordinateAsync()
        {
            if (IsLocationAvailable())
            {
                var location = await GetCurrentPosition();
                if (location != null)
                {
                    this.Position.Value = new Coordinate((float)location.Latitude, (float)location.Longitude);
                }
            }
            else
            {
                this.ErrorMessage.Value = "Location service is not available";
                Logger.Warning(this.ErrorMessage.Value);
                this.Position.Value = null;
            }
        }

        /// <summary>
        /// Tries the last known location first, which may be out of date. Next it returns null if
        /// geolocation is off or unavailable. Otherwise it asks Xamarin.Essentials for a
        /// best-accuracy fix with a two-minute timeout. Failures set ErrorMessage and return null.
        /// </summary>
        private async Task<Position> GetCurrentPosition()
        {
            Position position = null;
            try
            {        
                var locator = CrossGeolocator.Current;
                // Plugin.Geolocator measures DesiredAccuracy in metres.
                locator.DesiredAccuracy = 100;

                position = await locator.GetLastKnownLocationAsync();

                if (position != null)
                {
                    return position;
                }

                if (!locator.IsGeolocationAvailable || !locator.IsGeolocationEnabled)
                {
                    //not available or enabled
                    return null;
                }

                var result = await Xamarin.Essentials.Geolocation.GetLocationAsync(new Xamarin.Essentials.GeolocationRequest(Xamarin.Essentials.GeolocationAccuracy.Best, TimeSpan.FromMinutes(2)));

                if (result != null)
                {
                    // Only latitude and longitude are copied from the Xamarin.Essentials result.
                    position = new Position(result.Latitude, result.Longitude); ;
                    return position;
                }

                ErrorMessage.Value = "Unable to get location";
                Logger.Warning(ErrorMessage.Value);
                return null;

            }
            catch (Exception ex)
            {
                Logger.Error("Unable to get location", ex);
                ErrorMessage.Value = ex.Message;
            }

            if (position == null)
            {
                return null;
            }

            var output = string.Format("Time: {0} \nLat: {1} \nLong: {2} \nAltitude: {3} \nAltitude Accuracy: {4} \nAccuracy: {5} \nHeading: {6} \nSpeed: {7}",
                position.Timestamp, position.Latitude, position.Longitude,
                position.Altitude, position.AltitudeAccuracy, position.Accuracy, position.Heading, position.Speed);

            Logger.Debug(output);

            return position;
        }


        /// <summary>
        /// Returns false when the Geolocator plugin is unsupported on the platform. Whether
        /// geolocation is enabled is checked later, in GetCurrentPosition.
        /// </summary>
        private bool IsLocationAvailable()
        {
            if (!CrossGeolocator.IsSupported)
            {
                return false;
            }

            return CrossGeolocator.Current.IsGeolocationAvailable;
        }

        /// <summary>
        /// Takes a photo and saves it in the point's pending store. Returns without changes if the
        /// camera is missing or fails to start, if the capture is cancelled or throws, or if saving
        /// returns no path.
        /// </summary>
        private async Task AddImage()
        {
            if (!CrossMedia.IsSupported || !CrossMedia.Current.IsCameraAvailable ||
                !CrossMedia.Current.IsTakePhotoSupported)
            {
                ErrorMessage.Value = "Camera is not supported on this device";
                return;
            }

            if (!await CrossMedia.Current.Initialize())
            {
                ErrorMessage.Value = "A problem occurred trying to connect to the camera.";
                Logger.Warning("Failed to initialize camera");
                return;
            }

            MediaFile file = null;
            // A GUID in "N" format is 32 hex digits without hyphens, so each photo gets its own
            // .png name.
            var fileName = Guid.NewGuid().ToString("N") + ".png";
            try
            {

                file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
                {
                    CompressionQuality = 50, //between 0 and 100
                    SaveMetaData = true,
                    PhotoSize = PhotoSize.MaxWidthHeight,
                    MaxWidthHeight = 1024,
                    Directory = _samplePoint.Identifier() + "_NotUploaded",
                    Name = fileName,
                });
            }
            catch (Exception ex)
            {
                ErrorMessage.Value = ex.Message;
            }
            if (file == null)
            {
                return;
            }

            byte[] data = null;

            using (var memoryStream = new System.IO.MemoryStream())
            {
                await file.GetStream().CopyToAsync(memoryStream);
                data = memoryStream.ToArray();
            }

            if (data == null)
            {
                return;
            }

            var filePath = fileHelper.SaveNotUploadedImageForBottleCollection(fileName, _samplePoint.Identifier(), data);

            if (filePath == null)
            {
                return;
            }

            ImagePaths.Add(filePath);
        }

        /// <summary>
        /// Opens the image viewer. A true result means the user asked to delete the image, which
        /// then goes through RemoveImageAt.
        /// </summary>
        private async Task ShowImage(int index)
        {
            string imagePath = ImagePaths[index];

            if (await _navigationService.Navigate<ImageDisplayViewModel, string, bool>(imagePath))
            {
                await RemoveImageAt(index);
            }
        }

        /// <summary>
        /// A pending image is deleted locally only. An uploaded image is first deleted on the
        /// server, and its file and row are removed only if that call succeeds. Without a server Id
        /// for the point, nothing is removed and a warning is logged.
        /// </summary>
        private async Task RemoveImageAt(int index)
        {
            string imagePath = ImagePaths[index];
            // The image name is the text after the last '/', which is the name the server call and
            // HasImageUploaded compare against.
            string imageName = imagePath.Split('/').Last();

            if (HasImageUploaded(imageName))
            {

                if (_samplePoint.Id != null)
                {
                    //remote remove
                    this.BusyState.Value = Models.BusyState.Delete;

                    try
                    {
                        var success = await _samplePointService.RemoveImageFromSamplePoint(_sampleEvent.ProjectId, _sampleEvent.Id.ToString(), _samplePoint.Id.ToString(), imageName);
                        if (success)
                        {
                            fileHelper.RemoveFileAtPath(imagePath);
                            ImagePaths.RemoveAt(index);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("Failed to delete image: ", ex);
                        ErrorMessage.Value = ex.Message;
                    }

                    this.BusyState.Value = Models.BusyState.Idle;
                }
                else
                {
                    Logger.Warning("Can't delete an image from the server without a sample point id");
                }
            }
            else
            {
                fileHelper.RemoveFileAtPath(imagePath);
                ImagePaths.RemoveAt(index);
            }
        }

        /// <summary>
        /// Treats an image as uploaded when the point has a server Id and the name is not in the
        /// pending list looked up with that Id. Without an Id it returns false, so RemoveImageAt
        /// only deletes such images locally.
        /// </summary>
        bool HasImageUploaded(string imageName)
        {
            if (_samplePoint.Id != null)
            {
                return fileHelper.GetNotUploadedImagePathsForBottleCollection(_samplePoint.Id.ToString()).Find(x => x.Split('/').Last() == imageName) == null;
            }

            return false;
        }

        /// <summary>
        /// Collects the barcodes shown on this form and those of every sample point in the event,
        /// so the scan screen receives all barcodes already in use along with the quote's bottle
        /// types.
        /// </summary>
        private async void AddBottle()
        {
            List<string> barcodeIds = CollectedBottles.Select(x => x.BottleCollectionInfo.Barcode).ToList();
            var collectedSamplePointBarcodes = _sampleEvent.SamplePoints.SelectMany(x => x.BottleCollections).Select(x => x.Barcode);
            List<string> totalUsedBarcodes = new List<string>();
            totalUsedBarcodes.AddRange(barcodeIds);
            totalUsedBarcodes.AddRange(collectedSamplePointBarcodes);

            Tuple<List<BottleType>, List<string>> inputParameter = new Tuple<List<BottleType>, List<string>>(this.Bottles, totalUsedBarcodes);

            // Item1 holds the newly scanned bottle infos and Item2 an optional non-CALDEVIK count.
            // A null result leaves the form unchanged.
            Tuple<List<SamplePointBottleCollectionInfo>, int?> collectedBottles = await _navigationService.Navigate<BottleBarcodeScanViewModel, Tuple<List<BottleType>, List<string>>,
                                                                                    Tuple<List<SamplePointBottleCollectionInfo>, int?>>(inputParameter);

            if (collectedBottles == null)
            {
                return;
            }

            if (collectedBottles.Item2 != null)
            {
                // Scanned non-CALDEVIK bottles add to the existing count rather than replacing it.
                NonCaldevikBottleCount.Value += collectedBottles.Item2.Value;
            }

            // New bottles are appended to the existing ones, not put in their place.
            UpdateCollectedBottles(collectedBottles.Item1);
        }

        /// <summary>
        /// Appends an item for each info and refreshes the visible list. A null or empty list does
        /// nothing. Each info must have a BottleTypeId.
        /// </summary>
        private void UpdateCollectedBottles(List<SamplePointBottleCollectionInfo> collectedBottlesInfos)
        {
            if (collectedBottlesInfos != null && collectedBottlesInfos.Count > 0)
			{
                var collectedBottles = new List<CollectedBottleItem>();
                foreach (SamplePointBottleCollectionInfo info in collectedBottlesInfos)
                {
                    int bottleTypeId = info.BottleTypeId.Value;

                    var bottleType = _bottleTypeManager.GetBottleTypeById(bottleTypeId);
                    string imagePath = fileHelper.GetBottleImagePath(bottleTypeId.ToString());

                    // The view model is passed to each item along with its bottle type, info and
                    // image path.
                    var bottleItem = new CollectedBottleItem(bottleType, info, imagePath, this);
                    collectedBottles.Add(bottleItem);
                }

                _collectedBottles.AddRange(collectedBottles);
                RefreshCollectedBottles();
			}
        }

        private void RemoveNonCaldevikBottle()
        {
            // The count never goes below zero, so removing at 0 leaves 0.
            NonCaldevikBottleCount.Value = Math.Max(0, NonCaldevikBottleCount.Value - 1);
        }

        /// <summary>
        /// The checklist is built at the moment of the call. Navigation is started without waiting
        /// for a result.
        /// </summary>
        private void ViewBottleChecklist()
        {
            List<SuggestedBottleItem> suggestedBottleItems = GetSuggestedBottles();
            _navigationService.Navigate<BottleCollectionSuggestedBottlesViewModel, List<SuggestedBottleItem>>(suggestedBottleItems);   
        }

        /// <summary>
        /// Soft delete: the info is marked for deletion and stays in _collectedBottles, and the
        /// refresh hides it from CollectedBottles.
        /// </summary>
        private void RemoveCollectedBottle(CollectedBottleItem collectedBottleItem)
        {
            if(collectedBottleItem == null)
            {
                return;
            }

            collectedBottleItem.BottleCollectionInfo.CommitStatus = CommitStatusEnum.Delete;
            collectedBottleItem.BottleCollectionInfo.IsDeleted = true;

            RefreshCollectedBottles();
        }

        public void SetCurrentPageIndex(int index)
        {
            if(index == (int)BottleCollectionPages.Details)
            {
                _currentPage = BottleCollectionPages.Details;
            }
            else
            {
                _currentPage = BottleCollectionPages.RequiredBottles;
            }
        }

        /// <summary>
        /// Each page always shows two sections, which is why GetSectionItem offsets by 2.
        /// </summary>
        public int NumberOfSections()
        {
            return 2;
        }

        /// <summary>
        /// Returns the row count of a section on the current page. The details section has 4 rows,
        /// or 5 when contaminated to make room for the reason. Field data has one row per field
        /// plus a Photos row, so 3 fields give 4 rows.
        /// </summary>
        public int GetItemsCount(int section)
        {
            var sectionItem = this.GetSectionItem(section);

            switch(sectionItem.Type)
            {
                case (SamplePointBottleCollectionFormSectionType.DetailsInfo):
                    if (!this.IsContaminated.Value)
                    {
                        return 4;
                    }
                    return 5;
                case (SamplePointBottleCollectionFormSectionType.FieldData):
                    return FieldsData.Count + 1;
                case (SamplePointBottleCollectionFormSectionType.CollectedBottles):
                    var collectedBottleCount = CollectedBottles.Count;

                    // A single placeholder row is shown only when there are neither CALDEVIK nor
                    // non-CALDEVIK bottles. If only non-CALDEVIK bottles exist, this section has 0 rows and
                    // the NonCaldevikBottles section lists them.
                    if(collectedBottleCount == 0 && NonCaldevikBottleCount.Value <= 0)
                    {
                        return 1;
                    }
                    else
                    {
                        return collectedBottleCount;
                    }
                case(SamplePointBottleCollectionFormSectionType.NonCaldevikBottles):
                    // One row per non-CALDEVIK bottle, so a count of 0 gives an empty section.
                    return NonCaldevikBottleCount.Value;
            }

            return 0;
        }

        /// <summary>
        /// Maps a section number on the current page to Sections. For example, section 1 on the
        /// RequiredBottles page returns Sections[3], the NonCaldevikBottles section. A section
        /// number outside 0–1 can run past the list.
        /// </summary>
        public FormSection<SamplePointBottleCollectionFormSectionType> GetSectionItem(int section)
        {
            if(_currentPage == BottleCollectionPages.Details)
            {
                return Sections[section];
            }

            return Sections[section + 2];
        }

        /// <summary>
        /// The details rows shift with the contamination flag. When the flag is off the rows are
        /// date, flag, GPS, notes. When it is on they are date, flag, reason, GPS, notes. A row
        /// past the end of a section yields null.
        /// </summary>
        public SamplePointBottleCollectionFormItemType? FormItemTypeAt(int section, int item)
        {
            var sectionItem = this.GetSectionItem(section);

            switch (sectionItem.Type)
            {
                case (SamplePointBottleCollectionFormSectionType.DetailsInfo):
                    if (item == 0)
                    {
                        return SamplePointBottleCollectionFormItemType.CollectionDate;
                    }
                    else if (item == 1)
                    {
                        if (!this.IsContaminated.Value)
                        {
                            // Reading the flag row while the flag is off drops any stale reason,
                            // so a reason typed before the switch was turned off is cleared the
                            // next time the table lays out.
                            this.ReasonForContamination.Value = null;
                        }
                        return SamplePointBottleCollectionFormItemType.IsHighlyContaminated;
                    }
                    else if (item == 2)
                    {
                        return (this.IsContaminated.Value ? SamplePointBottleCollectionFormItemType.ContaminationReason : SamplePointBottleCollectionFormItemType.GPSPosition);
                    }
                    else if (item == 3)
                    {
                        return (this.IsContaminated.Value) ? SamplePointBottleCollectionFormItemType.GPSPosition : SamplePointBottleCollectionFormItemType.Notes;
                    }
                    else if (item == 4)
                    {
                        return SamplePointBottleCollectionFormItemType.Notes;
                    }
                    break;
                case (SamplePointBottleCollectionFormSectionType.FieldData):
                    var fieldCount = FieldsData.Count;

                    if (item < fieldCount)
                    {
                        return SamplePointBottleCollectionFormItemType.FieldData;
                    }
                    else
                    {
                        return SamplePointBottleCollectionFormItemType.Photos;
                    }

                case (SamplePointBottleCollectionFormSectionType.CollectedBottles):
                    // Reached with an empty list only in the single placeholder row that
                    // GetItemsCount adds when there are no bottles of either kind.
                    if(CollectedBottles.Count == 0) 
                    {
                        return SamplePointBottleCollectionFormItemType.NoBottles;
                    }

                    return SamplePointBottleCollectionFormItemType.CALDEVIKBottle;

                case (SamplePointBottleCollectionFormSectionType.NonCaldevikBottles):
                    return SamplePointBottleCollectionFormItemType.NonCaldevikBottle;
            }

            return null;
        }
    }
}
