/*
 * Closes a modeless WPF window whenever Revit moves to a view of a different document or a
 * document is closing or closed, then removes its Revit event subscriptions. The constructor
 * subscribes to the window's Closed event and to Revit's Idling, view and document events, and the
 * view and document handlers all end in CloseWindow. When the window closes, WindowClosed clears
 * the shared _window field. The next Idling call sees null and unsubscribes all five Revit
 * handlers. Documents are compared by GetHashCode, and any exception while comparing views also
 * closes the window.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using System;
using System.Windows;

namespace QuadaVan.Common.UI
{
    /// <summary>
    /// ModalessWindowDocumentChangingUpdater
    /// https://messaging.autodesk.com/forums/ShowPost.aspx?PostID=13315776
    /// From your modelless you want to detect these events:
    /// 1. go to different view (within model doc or to sheet)
    /// 2. document closing
    /// 3. document closed
        /// add the events in the constructor
        ///uiApp.ViewActivated +=new EventHandler<ViewActivatedEventArgs>(uiApp_ViewActivated);
        ///uiApp.ViewActivating +=new EventHandler<ViewActivatingEventArgs>(uiApp_ViewActivating);
        ///uiApp.Application.DocumentClosing +=new EventHandler<DocumentClosingEventArgs>(Application_DocumentClosing);
        ///uiApp.Application.DocumentClosed +=new EventHandler<DocumentClosedEventArgs>(Application_DocumentClosed);
    /// also add an event to set the window to null when it closed. private void WindowClosed(object sender, EventArgs e)
    /// </summary>
    public class ModlessWindowDocumentChangingHelper
    {
        /// <summary>
        /// Non-null while the window is open. WindowClosed sets it to null, which is the signal
        /// OnIdling waits for before detaching.
        /// </summary>
        Window _window;
        public ModlessWindowDocumentChangingHelper(Window window, UIApplication uiApp)
        {
            this._window = window;

            // Only the field is cleared here. Detaching waits for the next Idling event, where the
            // UIApplication arrives as the sender.
            this._window.Closed += new EventHandler(delegate(object s, EventArgs e)
            {
                WindowClosed();
            });

            // These five Revit subscriptions are exactly the ones OnIdling removes. Removal
            // matches on the same handler methods of this instance.
            uiApp.Idling += new EventHandler<Autodesk.Revit.UI.Events.IdlingEventArgs>(OnIdling);
            uiApp.ViewActivated += new EventHandler<Autodesk.Revit.UI.Events.ViewActivatedEventArgs>(ApplicationViewActivated);
            uiApp.ViewActivating += new EventHandler<Autodesk.Revit.UI.Events.ViewActivatingEventArgs>(ApplicationViewActivating);
            uiApp.Application.DocumentClosing += new EventHandler<Autodesk.Revit.DB.Events.DocumentClosingEventArgs>(ApplicationDocumentClosing);
            uiApp.Application.DocumentClosed += new EventHandler<Autodesk.Revit.DB.Events.DocumentClosedEventArgs>(ApplicationDocumentClosed);
        }

        private void WindowClosed()
        {
            try
            {
                _window = null;
            }
            catch
            {
            }
        }

        private void ApplicationDocumentClosing(object sender, DocumentClosingEventArgs e)
        {
            // Closing and closed both request a close. If the window has already closed and
            // _window is null, the call does nothing.
            CloseWindow();
        }

        private void ApplicationDocumentClosed(object sender, DocumentClosedEventArgs e)
        {
            CloseWindow();
        }

        private void ApplicationViewActivated(object sender, ViewActivatedEventArgs e)
        {
            try
            {
                Autodesk.Revit.DB.View prevView = e.PreviousActiveView;
                Autodesk.Revit.DB.View currentView = e.CurrentActiveView;

                // When either view is null there is nothing to compare, and the window stays open.
                if (prevView != null && currentView != null)
                {
                    // Documents are told apart by hash code, and equal codes count as the same
                    // document. Example: moving from a plan to a sheet of one model keeps both
                    // codes equal, so the window stays open.
                    int prevViewDocHashCode = prevView.Document.GetHashCode();
                    int currViewDocHashCode = currentView.Document.GetHashCode();

                    if (prevViewDocHashCode != currViewDocHashCode)
                    {
                        CloseWindow();
                    }
                }
            }
            catch
            {
                // A failure while reading the views or their documents is treated like a document
                // change and closes the window.
                CloseWindow();
            }
        }

        /// <summary>
        /// This runs before the switch, so the window closes as soon as Revit starts activating a
        /// view of another document.
        /// </summary>
        private void ApplicationViewActivating(object sender, ViewActivatingEventArgs e)
        {
            try
            {
                Autodesk.Revit.DB.View newView = e.NewActiveView;
                Autodesk.Revit.DB.View currentView = e.CurrentActiveView;

                if (newView != null && currentView != null)
                {
                    int newViewDocHashCode = newView.Document.GetHashCode();
                    int currViewDocHashCode = currentView.Document.GetHashCode();

                    if (newViewDocHashCode != currViewDocHashCode)
                    {
                        CloseWindow();
                    }
                }
            }
            catch
            {
                CloseWindow();
            }
        }

        /// <summary>
        /// Closes the modeless window.
        /// </summary>
        private void CloseWindow()
        {
            try
            {
                // Null means the window is already closed, so nothing is done. Exceptions from
                // Close are swallowed.
                if (_window != null)
                {
                    _window.Close();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Detaches the events once the window has been closed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnIdling(object sender, Autodesk.Revit.UI.Events.IdlingEventArgs e)
        {
            try
            {
                // Idling fires repeatedly, but this does nothing while the window is open, so
                // detaching happens on the first idle after it closes.
                if (_window == null)
                {
                    // The sender is cast to UIApplication to reach the same application the
                    // constructor subscribed on.
                    UIApplication uiApp = (UIApplication)sender;
                    if (uiApp != null)
                    {
                        // The Idling handler is removed too, so this check stops running once
                        // cleanup is done.
                        uiApp.Idling -= new EventHandler<Autodesk.Revit.UI.Events.IdlingEventArgs>(OnIdling);
                        uiApp.ViewActivated -= new EventHandler<Autodesk.Revit.UI.Events.ViewActivatedEventArgs>(ApplicationViewActivated);
                        uiApp.ViewActivating -= new EventHandler<Autodesk.Revit.UI.Events.ViewActivatingEventArgs>(ApplicationViewActivating);
                        uiApp.Application.DocumentClosing -= new EventHandler<Autodesk.Revit.DB.Events.DocumentClosingEventArgs>(ApplicationDocumentClosing);
                        uiApp.Application.DocumentClosed -= new EventHandler<Autodesk.Revit.DB.Events.DocumentClosedEventArgs>(ApplicationDocumentClosed);

                    }
                }
            }
            catch
            {
            }
        }
    }
}
