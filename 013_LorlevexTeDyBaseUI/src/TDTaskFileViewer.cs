/*
 * Shows a list of task files with create, load and remove buttons and reports the user's choices
 * through the Create, Load and Remove events. Callers set TaskFiles and the Show*Button flags,
 * then call BuildContent, which copies the files into a new list bound to the view; the remove
 * path relies on that list type. Load fires from the button or from a double click on the selected
 * entry. Remove first deletes the files and drops the list entry, then fires.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Lorlevex.Ixrivo.Framework.Base.UI;
using Lorlevex.TeDy.Base.UI.Properties;

namespace Lorlevex.TeDy.Base.UI
{
    public partial class TDTaskFileViewer : IxrivoUserControl
    {
        public TDTaskFileViewer()
        {
            InitializeComponent();
            // All three buttons show by default. Callers must change the flags before
            // BuildContent, because visibility is applied only there.
            ShowLoadButton = ShowRemoveButton = ShowCreateButton = true;
        }

        public IEnumerable<ITDTaskFile> TaskFiles { get; set; }

        public event Action Create;

        public event Action<ITDTaskFile> Load;

        public event Action<ITDTaskFile> Remove;

        public bool ShowLoadButton { get; set; }

        public bool ShowRemoveButton { get; set; }

        public bool ShowCreateButton { get; set; }
        
        public override void ResetToDefaults()
        {
            TaskFilesView.ItemsSource = null;
        }

        protected override bool DerivedBuildContent()
        {
            BLoad.Visibility = ShowLoadButton
                                  ? Visibility.Visible
                                  : Visibility.Collapsed;
            BCreate.Visibility = ShowCreateButton
                                    ? Visibility.Visible
                                    : Visibility.Collapsed;
            BRemove.Visibility = ShowRemoveButton
                                    ? Visibility.Visible
                                    : Visibility.Collapsed;
            
            // ToList takes a snapshot, so later changes to the source sequence do not show. It
            // also lets RemoveClick cast ItemsSource back to List.
            TaskFilesView.ItemsSource = TaskFiles.ToList();
            return true;
        }

        private void LoadSelected()
        {
            // When nothing is selected or the item is not a task file, no event is raised.
            ITDTaskFile taskFile = TaskFilesView.SelectedItem as ITDTaskFile;
            if (taskFile == null)
            {
                return;
            }

            if (Load != null)
            {
                Load(taskFile);
            }
        }

        private void CreateClick(object sender, RoutedEventArgs e)
        {
            if (Create != null)
            {
                Create();
            }
        }

        private void LoadClick(object sender, RoutedEventArgs e)
        {
            LoadSelected();
        }

        private void RemoveClick(object sender, RoutedEventArgs e)
        {
            var taskFile = TaskFilesView.SelectedItem as ITDTaskFile;
            if (taskFile == null)
            {
                return;
            }

            var path = taskFile.FileInfo.FullName;
            if (File.Exists(path))
            {
                if (MessageBox.Show(Properties.Resources.TDTFVWarningMessage1 + taskFile.Label + Properties.Resources.TDTFVWarningMessage2,
                                    Properties.Resources.TDTFVWarningMessage3, MessageBoxButton.YesNo, MessageBoxImage.Warning) ==
                    MessageBoxResult.Yes)
                {
                    // When the file sits in a directory, that whole directory and everything in it
                    // is deleted, not only the file. The file alone is deleted only when it has no
                    // parent directory.
                    if (taskFile.FileInfo.Directory != null)
                    {
                        Directory.Delete(taskFile.FileInfo.Directory.FullName, true);
                    }
                    else
                    {
                        File.Delete(path);
                    }
                    var result = (List<ITDTaskFile>)TaskFilesView.ItemsSource;
                    result.Remove(taskFile);
                    // A plain List raises no change notice, so ItemsSource is reset to null before
                    // the same list is reassigned, which makes the view rebuild.
                    TaskFilesView.ItemsSource = null;
                    TaskFilesView.ItemsSource = result;
                    
                    // Remove fires only after the files are gone and the entry is out of the list,
                    // so handlers see the removed state.
                    if (Remove != null)
                    {
                        Remove(taskFile);
                    }
                }
                else
                    return;
            }
            else
                return;
        }

        private void TaskFilesViewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only double clicks whose device target is exactly a TextBlock load the selection.
            // Any other target, a TextBlock subclass included, leaves the event unhandled.
            if (e.Device.Target.GetType() != typeof(TextBlock))
            {
                return;
            }
            e.Handled = true;
            LoadSelected();
        }
    }
}
