/*
 * Backs the main window. RelayCommand adapts an action and an optional enable check to ICommand.
 * ViewModel lets the user pick an image file, shows it, and converts it through ImageService into
 * a monochrome bitmap whenever the image or GrayScaleThreshold changes, then saves that result as
 * PNG on export. It owns both bitmaps and disposes each before replacing it, and Export stays
 * disabled until a converted image exists.
 */
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace RentaVia
{
    class RelayCommand : ICommand
    {
        private readonly Action<object> _action;
        private readonly Func<bool> _func;
        public RelayCommand(Action<object> action, Func<bool> func)
        {
            _action = action;
            _func = func;
        }

        /// <summary>
        /// Nothing else raises CanExecuteChanged, so this must be called whenever the state read by
        /// the check changes.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            if(CanExecuteChanged != null)
            { 
                CanExecuteChanged(this, new EventArgs());
            }
        }
        public bool CanExecute(object parameter)
        {
            // A null check function leaves the command always enabled.
            return _func?.Invoke() ?? true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            _action(parameter);
        }
    }

    public class ViewModel : INotifyPropertyChanged
    {

        public ViewModel()
        {
            _imgService = new ImageService();
            OpenCommand = new RelayCommand(Open, () => true);
            ExportCommand = new RelayCommand(Export, () => (_modifiedImage != null )); 
            // Set last because the setter runs UpdateImageOutputSource; with no image loaded yet,
            // that call converts nothing and only the change notification goes out.
            GrayScaleThreshold = 120;
        }

        public ICommand OpenCommand { get; set; }
        public ICommand ExportCommand { get; set; }

        private readonly ImageService _imgService;



        Bitmap _originalImage { get; set; }

        Bitmap _modifiedImage { get; set; }

        public BitmapSource ImageInputSource { get; set; }
        public BitmapSource ImageOutputSource { get; set; }

        private int _grayScaleThreshold;
        public int GrayScaleThreshold
        {
            get => _grayScaleThreshold;
            set
            {
                // Only a real change triggers a conversion, since each one rescales and repacks
                // the whole image.
                if (value != _grayScaleThreshold)
                {
                    _grayScaleThreshold = value;
                    RaisePropertyChanged(nameof(GrayScaleThreshold));
                    UpdateImageOutputSource();
                }
            }
        }




        private void Open(object arg)
        {
            var dlg = new OpenFileDialog();
            dlg.Filter = "Image files (*.jpg;*.jpeg;*.png;*.bmp)|*.jpg;*.jpeg;*.png;*.bmp";
            bool? result = dlg.ShowDialog();
            // ShowDialog returns a nullable bool; only an explicit true loads the file, while
            // cancel or close leaves everything unchanged.
            if(result is true)
            {
                UpdateImageInputSource(dlg.FileName);
                UpdateImageOutputSource();
            }
        }


        private void Export(object arg)
        {
            if (_modifiedImage == null)
            {
                return;
            }
            var dlg = new SaveFileDialog();
            dlg.Filter = "ZENNORO image file (zennoro.png)|zennoro.png";
            dlg.FileName = "zennoro.png";
            var result = dlg.ShowDialog();
            if (result is true)
            {
                _modifiedImage.Save(dlg.FileName,System.Drawing.Imaging.ImageFormat.Png);
            }
        }

        private void UpdateImageInputSource(string filename)
        {
            // The previous bitmap is disposed before a new one replaces it.
            _originalImage?.Dispose();
            _originalImage = (Bitmap)Image.FromFile(filename, true);
            // This only warns; the rescale to 1024x768 happens inside ImageService during
            // conversion.
            if(_originalImage.Width != 1024 || _originalImage.Height != 768)
            {
                MessageBox.Show($"The image has a resolution of {_originalImage.Width}x{_originalImage.Height} and will be converted to a resolution of 1024x768", Application.Current.MainWindow.Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);

            }

            ImageInputSource = BitmapConversion.BitmapToBitmapSource(_originalImage);
            RaisePropertyChanged(nameof(ImageInputSource));
        }


        private void UpdateImageOutputSource()
        {
        if(_originalImage != null)
            {
                // Export reads _modifiedImage, so the old result is disposed only right before a
                // new one is assigned.
                _modifiedImage?.Dispose();
                // Once this is non-null the Export check passes, so CanExecuteChanged is raised
                // next to let the button enable.
                _modifiedImage = _imgService.ConvertImageToBitmap(_originalImage, GrayScaleThreshold, GrayScaleLevelEnum.Monochrome);
                ((RelayCommand)ExportCommand).RaiseCanExecuteChanged();
                ImageOutputSource = BitmapConversion.BitmapToBitmapSource(_modifiedImage);
                RaisePropertyChanged(nameof(ImageOutputSource));
            }
        }


        #region NotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }

}
