using System;
using Docu_Generator.Tools;
using System.Windows.Input;

namespace Docu_Generator.ViewModel
{
    /// <summary>
    /// ViewModel for the RecordScenarioCloseConfirmWindows.
    /// </summary>
    public class RecordScenarioCloseConfirmViewModel : ViewModelBase
    {
        #region Public Events

        /// <summary>
        /// Occurs when the 'Save' button is clicked.
        /// </summary>
        public event Action SaveClicked;

        /// <summary>
        /// Occurs when the 'DontSave' button is clicked.
        /// </summary>
        public event Action DontSaveClicked;

        /// <summary>
        /// Occurs when the 'Cancel' button is clicked.
        /// </summary>
        public event Action CancelClicked;

        #endregion

        #region Private Members

        private RelayCommand saveClickedCommand;
        private RelayCommand dontSaveClickedCommand;
        private RelayCommand cancelClickedCommand;

        #endregion

        #region Commands

        /// <summary>
        /// Gets the DontSaveClickedCommand command.
        /// </summary>
        public ICommand DontSaveClickedCommand
        {
            get
            {
                if (dontSaveClickedCommand == null)
                {
                    // Each command raises the current subscribers of its event; with none attached
                    // the click does nothing.
                    dontSaveClickedCommand = new RelayCommand(param => { RaiseEvent(DontSaveClicked); }, param => true);
                }
                return dontSaveClickedCommand; 
            }
        }

        /// <summary>
        /// Gets the CancelClickedCommand command.
        /// </summary>
        public ICommand CancelClickedCommand
        {
            get
            {
                if (cancelClickedCommand == null)
                {
                    cancelClickedCommand = new RelayCommand(param => { RaiseEvent(CancelClicked); }, param => true);
                }
                return cancelClickedCommand; 
            }
        }

        /// <summary>
        /// Gets the SaveClickedCommand command.
        /// </summary>
        public ICommand SaveClickedCommand
        {
            get
            {
                if (saveClickedCommand == null)
                {
                    saveClickedCommand = new RelayCommand(param => { RaiseEvent(SaveClicked); }, param => true);
                }
                return saveClickedCommand; 
            }
        }   

        #endregion

        #region Public Methods

        /// <summary>
        /// Resets all events on this ViewModel.
        /// </summary>
        public void ClearEvents()
        {
            // Drops every subscriber so a reused instance does not call handlers from an earlier
            // dialog, and keeps this view model from holding those handlers' owners alive.
            SaveClicked = null;
            CancelClicked = null;
            DontSaveClicked = null;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Raises that a button (Save, Cancel, Dont Save) has been clicked.
        /// </summary>
        /// <param name="handler">The handler.</param>
        private void RaiseEvent(Action handler)
        {
            // The handler is passed in as a copy of the event delegate, so a subscriber removed
            // during the call cannot make it null between the check and the invoke.
            if (handler != null)
            {
                handler();
            }
        }

        #endregion
    }
}
