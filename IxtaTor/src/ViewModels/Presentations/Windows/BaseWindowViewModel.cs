/*
 * Window-level view model that keeps named content elements and shows one at a time by switching
 * their Visibility. It also holds the title-bar flags for the close, back and icon buttons.
 * AddContent registers an element under a name and then activates it; SetContentActive hides the
 * previous element and shows the chosen one. WindowClosingCommand empties the set. Methods that
 * touch the window need Host to be assigned first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Quadalor_Common.Common;
using IxtaTor.Resources.Styles.Components;

namespace IxtaTor.ViewModels.Presentations.Windows
{
    public class BaseWindowViewModel : NotifyBase
    {



        Window host;
        public Window Host { get => host; set => host = value; }

        CommandBase windowClosingCommand;
        public CommandBase WindowClosingCommand { get => windowClosingCommand; set => windowClosingCommand = value; }

        bool showClose = true;
        public bool ShowClose
        {
            get { return showClose; }
            set
            {
                showClose = value;
                NotifyPropertyChanged("ShowClose");

            }
        }
        bool showBack = false;
        public bool ShowBack
        {
            get { return showBack; }
            set
            {
                showBack = value;
                NotifyPropertyChanged("ShowBack");
            }
        }

        bool showIconButton = false;
        public bool ShowIconButton
        {
            get { return showIconButton; }
            set
            {
                showIconButton = value;
                NotifyPropertyChanged("ShowIconButton");
            }
        }

        /// <summary>
        /// Maps a name to its element; a name can hold one element at a time.
        /// </summary>
        Dictionary<string, FrameworkElement> contentHolder = new Dictionary<string, FrameworkElement>();
        public Dictionary<string, FrameworkElement> ContentHolder
        {
            get
            {
                return contentHolder;
            }
            set
            {
                contentHolder = value;
            }
        }

        FrameworkElement activeContent;
        public FrameworkElement ActiveContent
        {
            get
            {
                return activeContent;
            }
            set
            {
                activeContent = value;
                NotifyPropertyChanged("ActiveContent");
            }
        }

        /// <summary>
        /// Only SetBackgroundClose sets this to true.
        /// </summary>
        bool  allowBackgroundClose = false;

        public bool AllowBackgroundClose { get => allowBackgroundClose; set => allowBackgroundClose = value; }

        public BaseWindowViewModel()
        {
            // Built in the constructor, so every instance clears its content when the closing
            // command runs.
            WindowClosingCommand = new CommandBase();
            WindowClosingCommand.CommandAction = new Action(DoWindowClosing);
        }
        public virtual void Initialize()
        {
        }
        /// <summary>
        /// Virtual; overrides decide whether to keep this clearing by calling the base.
        /// </summary>
        public virtual void DoWindowClosing()
        {
            ClearContents();
            ContentHolder.Clear();
        }

        /// <summary>
        /// Maximizes the host and gives it a transparent background. Host must already be set.
        /// </summary>
        public void SetBackgroundClose()
        {
            Host.WindowState = WindowState.Maximized;
            AllowBackgroundClose = true;
            Color color = Color.FromArgb(0xA6, 0, 0, 0);
            Host.Background = new SolidColorBrush(Colors.Transparent);
        }

        public void SetWindowInfomation(string title,double width,double height)
        {
            Host.Title = title;
            Host.Width = width;
            Host.Height = height;
        }

        /// <summary>
        /// With no name, the key is the element's type full name, so two elements of the same type
        /// share a key. Example: adding a second such element with useOutSource false leaves the
        /// first one in place and shows it again. With useOutSource true, the new element replaces
        /// it.
        /// </summary>
        public void AddContent(FrameworkElement element, string name = "", bool useOutSource = false)
        {
            if (string.IsNullOrEmpty(name))
            {
                var type = element.GetType();
                name = type.FullName;
            }

            Serilog.Log.Information("Add new element {0} in window", name);

            // A new name is stored as given.
            if (!ContentHolder.Keys.Contains(name))
            {
                ContentHolder.Add(name, element);
            }
            else if (ContentHolder.Keys.Contains(name) & useOutSource)
            {
                // On replacement the old element is dropped and the new one takes the same key.
                ContentHolder.Remove(name);
                ContentHolder[name] = element;
            }
            // Runs in every branch, so even an unchanged existing entry becomes the visible one.
            SetContentActive(name);
        }

        /// <summary>
        /// Same steps as the FrameworkElement overload; a BaseView argument resolves here as the
        /// more specific type.
        /// </summary>
        public void AddContent(Views.Presentations.BaseView element, string name = "",bool useOutSource = false)
        {
            if (string.IsNullOrEmpty(name))
            {
                var type = element.GetType();
                name = type.FullName;
            }

            Serilog.Log.Information("Add new element {0} in window", name);

            if (!ContentHolder.Keys.Contains(name))
            {
                ContentHolder.Add(name, element);
            }
            else if (ContentHolder.Keys.Contains(name) & useOutSource)
            {
                ContentHolder.Remove(name);
                ContentHolder[name] = element;
            }
            SetContentActive(name);
        }
        /// <summary>
        /// The previous element is only Hidden, so it keeps its layout space. An unknown name
        /// throws KeyNotFoundException from the indexer, after the old element has already been
        /// hidden.
        /// </summary>
        public void SetContentActive(string name)
        {
            if (ActiveContent != null)
            {
                ActiveContent.Visibility = Visibility.Hidden;
            }
            // A null entry leaves ActiveContent pointing at the now hidden previous element.
            if (ContentHolder[name] != null)
            {
                ActiveContent = ContentHolder[name];
                ActiveContent.Visibility = Visibility.Visible;
                return;
            }
        }


        /// <summary>
        /// Drops the active reference before emptying the map, so nothing still points at a removed
        /// element.
        /// </summary>
        public void ClearContents()
        {
            ActiveContent = null;
            ContentHolder.Clear();
        }


        /// <summary>
        /// Restores the initial flags: close shown, back and icon buttons hidden.
        /// </summary>
        public virtual void Reset()
        {
            ShowClose = true;
            ShowBack = false;
            ShowIconButton = false;

        }
        /// <summary>
        /// Replaces the close button with a back button; drawing the icon is left to overrides.
        /// </summary>
        public virtual void SetBackButton(string resources = "", double width = 12, double height = 16)
        {
            ShowClose = false;
            ShowBack = true;

        }

        /// <summary>
        /// Only turns the icon button on; the arguments are left to overrides.
        /// </summary>
        public virtual void SetIconButton(string resources, double width, double height)
        {
            ShowIconButton = true;
        }
    }
}
