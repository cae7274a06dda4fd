using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Controls;
using braleLix;

namespace garteZa
{
    /// <summary>
    /// Interaction logic for PrintSamples.xaml
    /// </summary>
    public partial class PrintSamples : Window
    {
        private int _nImageCount;
        private List<string> _images;
        private int _nSelected;

        public PrintSamples(List<string> images)
        {

            InitializeComponent();

            _images = images;

            //  when showing the printsamples, the list of image paths is passed and
            //  automatically displayed in the dialog listbox
            listBoxes.DataContext = images;

            //  get the count
            _nImageCount = images.Count;

            //  if only one, hide the listbox
            if (_nImageCount < 2)
            {
                listBoxes.Visibility = Visibility.Hidden;
            }

            //  display the first image
            if (_nImageCount > 0)
            {
                UpdateImage(images[0]);

                //  select the first one
                _nSelected = 0;

                //  update next and prev
                UpdateNextPrev(_nSelected);
            }

         
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        //  called when the users clicks on an image box
        private void btnBox_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;

            string sImage = btn.CommandParameter.ToString();


            //  display the image
            UpdateImage(sImage);

            //  update buttons
            UpdateNextPrev(getNumber(sImage));
        }

        //  displays the image if the file exists
        private void UpdateImage(string sImagePath)
        {
            if (Utilities.doesFileExist(sImagePath))
            {
                //  display the selected image
                imgOutput.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(sImagePath));
            }
        }

        //  returns the index of the selected image via its image path
        private int getNumber(string sImagePath)
        {
            //  default to zero
            int nResult = 0;

            for (int nIndex = 0; nIndex < _nImageCount; nIndex++)
            {

                if (sImagePath == _images[nIndex])
                {
                    nResult = nIndex;
                    break;
                }
            }

            return nResult;
        }

        private void UpdateNextPrev(int nNum)
        {
            //  update the selection to the new selected one
            _nSelected = nNum;

            //  show arrows?
            imgNext.Visibility = Visibility.Visible;
            imgPrev.Visibility = Visibility.Visible;

            if (nNum == 0)
            {
                //  if first image, hide the prev
                imgPrev.Visibility = Visibility.Hidden;
            }

            if (nNum == _nImageCount - 1)
            {
                //  if last image, hide the next
                imgNext.Visibility = Visibility.Hidden;
            }

            if(_nImageCount == 1)
            {
                imgPrev.Visibility = Visibility.Hidden;
                imgNext.Visibility = Visibility.Hidden;
            }

        }

        //  display the next image in the array or strip
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (_nSelected < _images.Count - 1)
            {
                UpdateImage(_images[_nSelected + 1]);

                //  update buttons, etc
                UpdateNextPrev(_nSelected + 1);

            }
        }

        //  display the previous image in the array or strip
        private void btnPrev_Click(object sender, RoutedEventArgs e)
        {
            if (_nSelected != 0)
            {
                UpdateImage(_images[_nSelected - 1]);

                //  update buttons, etc
                UpdateNextPrev(_nSelected - 1);
            }
        }
    }
}
