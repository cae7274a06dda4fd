/*
 * Shows a borderless, topmost, transparent message window centred a little above the calling
 * window, then fades it out and closes it. The whole window is built in code: a dark rounded mask
 * wraps a silver-edged border, and that border's grid holds the wrapped white message text. A
 * storyboard started on Loaded drives the fade. When the fade completes, the window closes and the
 * arrow cursor comes back on the caller and on the optional control, which is also enabled again.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;


namespace garteZa
{
    public class PopupWinHelper
    {

        public static Window ShowPopUp(Window CallingWindow,Control ctrl, double winHeight, double winWidth, ImageSource bgImgSrce, string msgText, Thickness msgPadding)
        {
            // winOpacity is both the window's starting opacity and the animation's From value, so
            // the fade starts from the opacity the window is shown with.
            double winOpacity = 1;

            Window popUp = new Window();
            popUp.Name = "PopUp";
            popUp.AllowsTransparency = true;
            popUp.Background = Brushes.Transparent;
            popUp.Opacity = winOpacity;
            popUp.WindowStyle = WindowStyle.None;
            popUp.ShowInTaskbar = false;
            popUp.Topmost = true;
            popUp.Height = winHeight;
            popUp.Width = winWidth;

            // Centres the popup on the caller, lifted by 40: caller Left 100, ActualWidth 800 and
            // popup width 300 give X = 100 + 400 - 150 = 350; Top 50, ActualHeight 600 and height
            // 200 give Y = 50 + 300 - 40 - 100 = 210.
            System.Windows.Point popupPos = new Point();
            popupPos.X = CallingWindow.Left + CallingWindow.ActualWidth / 2;
            popupPos.Y = CallingWindow.Top + CallingWindow.ActualHeight / 2 - 40;
            popupPos.X -= winWidth / 2;
            popupPos.Y -= winHeight / 2;
            popUp.Left = popupPos.X;
            popUp.Top = popupPos.Y;

            Grid LayoutRoot = new Grid();

            Border border = new Border();
            border.BorderThickness = new Thickness(1);
            border.BorderBrush = Brushes.Silver;
            border.CornerRadius = new CornerRadius(10);
            border.Child = LayoutRoot;

            Grid msgBorder = new Grid();
            msgBorder.Children.Add(border);

            // From outside in, the nesting is: dark rounded mask, grid, silver rounded border,
            // layout grid, message text.
            Border mask = new Border();
            mask.Background = new SolidColorBrush(Color.FromRgb(13, 13, 13));
            mask.CornerRadius = new CornerRadius(10);
            mask.Child = msgBorder;

            TextBlock txtMsg = new TextBlock();
            txtMsg.FontFamily = CallingWindow.FontFamily;
            txtMsg.FontSize = 14;
            txtMsg.FontWeight = FontWeights.Bold;
            txtMsg.Foreground = Brushes.White;
            txtMsg.TextAlignment = TextAlignment.Center;
            txtMsg.HorizontalAlignment = HorizontalAlignment.Center;
            txtMsg.Padding = msgPadding;
            txtMsg.VerticalAlignment = VerticalAlignment.Center;
            txtMsg.HorizontalAlignment = HorizontalAlignment.Center;
            txtMsg.TextWrapping = TextWrapping.Wrap;
            txtMsg.Margin = new Thickness(50,50,50,50);
            txtMsg.Text = msgText;
            LayoutRoot.Children.Add(txtMsg);

            popUp.Content = mask;

            // The window gets its own name scope with itself registered under its Name, because
            // SetTargetName and Begin(popUp) below find the animation target through that name.
            NameScope.SetNameScope(popUp, new NameScope());
            popUp.RegisterName(popUp.Name, popUp);

            // The window stays at full opacity for one second after the storyboard starts, then
            // fades to 0 over the next second.
            DoubleAnimation fadeAnimation = new DoubleAnimation();
            fadeAnimation.BeginTime = TimeSpan.FromSeconds(1);
            fadeAnimation.Duration = new Duration(TimeSpan.FromSeconds(1));
            fadeAnimation.From = winOpacity;
            fadeAnimation.To = 0;
            // ctrl may be null, and then only the calling window's cursor is reset.
            fadeAnimation.Completed += delegate(object sender, EventArgs e) 
            {
                popUp.Close();
                CallingWindow.Cursor = Cursors.Arrow;
                if (ctrl != null)
                {
                    ctrl.Cursor = Cursors.Arrow;
                    ctrl.IsEnabled = true;
                }
            };

            // Moving the mouse off the popup closes it at once, without waiting for the fade.
            popUp.MouseLeave += delegate(object sender, System.Windows.Input.MouseEventArgs e) 
            { 
                popUp.Close(); 
            }; 

            Storyboard.SetTargetName(fadeAnimation, popUp.Name);
            Storyboard.SetTargetProperty(fadeAnimation, new PropertyPath(Window.OpacityProperty));

            Storyboard winFadeStoryBoard = new Storyboard();
            winFadeStoryBoard.Children.Add(fadeAnimation);
            // The storyboard starts only once the window has loaded, so the timing counts from
            // when it appears.
            popUp.Loaded += delegate(object sender, RoutedEventArgs e)
            {
                winFadeStoryBoard.Begin(popUp);
            };

            // Show is non-modal, so the method returns at once with the open window.
            popUp.Show();
            return popUp;
        }



    }
}
