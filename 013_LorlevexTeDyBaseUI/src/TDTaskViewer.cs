/*
 * Hosts a module task in a docking layout: a variant list with an input editor and a save panel,
 * and a result list with an output view. Callers set TDTask, GuiPreprocessor and
 * ProjectsDirectories, and optionally GuiPostprocessor, then call BuildContent, which binds the
 * preprocessor and fills both lists. Loading a variant or result swaps the matching editor into
 * the docking area and loads the file into TDTask. Calculate validates the input, runs the task
 * and shows the output, and Save writes the input as a variant under a projects directory.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using Syncfusion.Windows.Tools.Controls;
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.Ixrivo.Framework.Base.UI;
using Lorlevex.Ixrivo.Framework.Util;
using Lorlevex.Ixrivo.Framework.Util.UserSettings;

namespace Lorlevex.TeDy.Base.UI
{
    public partial class TDTaskViewer : IxrivoUserControl, IUserSettings
    {
        /// <summary>
        /// Backing list for the result viewer, cleared and refilled by UpdateResultList. The viewer
        /// copies it, so removals inside the viewer do not change it.
        /// </summary>
        private readonly List<ResultTDTask> _results = new List<ResultTDTask>();
        public TDTaskViewer()
        {
            InitializeComponent();

            BindPreprocessorToTask = true;
            VariantViewer.Load += VariantViewerLoad;
            VariantViewer.Create += VariantViewerCreate;
            VariantViewer.Remove += VariantViewerRemove;
            // The save panel starts closed. ShowPreprocessorControl brings it back once an input
            // editor is shown.
            InputPart.ExecuteClose(SavePart);
            ResultViewer.Load += ResultViewerLoad;
            ResultViewer.Remove += ResultViewerRemove;
        }

        public bool HideCalcButton { get; set; }

        public bool HideResultTab { get; set; }

        private void VariantViewerRemove(ITDTaskFile taskFile)
        {
            // The viewer has already deleted the variant's files. This step only drops the variant
            // from the task's list, so later rebuilds no longer show it.
            var v = (VariantTDTask)taskFile;
            if (v != null && TDTask != null)
            {
                TDTask.Variantes.Remove(v);
            }
        }

        /// <summary>
        /// Drops the result from its variant's list. TDTaskFileViewer deletes the files before it
        /// raises Remove.
        /// </summary>
        private void ResultViewerRemove(ITDTaskFile taskFile)
        {
            if (TDTask != null)
            {
                foreach (var variant in TDTask.Variantes)
                    variant.Results.Remove((ResultTDTask)taskFile);
            }
        }

        private void VariantViewerCreate()
        {
            if(!Util.CheckLicenсe())
            {
                LicenceErrorMsg();
                return;
            }

            // Without a preprocessor there is no editor for the new variant, so nothing happens.
            if (GuiPreprocessor == null)
            {
                return;
            }

            // Only the label changes to mark the unsaved variant. The name box keeps its text, and
            // saving under a name that already exists asks to overwrite that variant.
            TbVariantLabel.Text = string.Format("*** {0} ***", Properties.Resources.NewVariant);
            ShowPreprocessorControl();
        }

        private void ShowPreprocessorControl()
        {
            // On the first call the variant list still sits inside its content container. The
            // container's content is swapped for the editor, and the list moves into InputPart as
            // a docked document tab. After that the list's parent is no longer a ContentControl,
            // so later calls only rebuild the editor.
            var variantContainer = VariantViewer.Parent as ContentControl;
            if (variantContainer != null)
            {
                // Clearing the content first detaches the variant list. A WPF element can have
                // only one parent, and the list is added to InputPart below.
                variantContainer.Content = null;
                variantContainer.Content = GuiPreprocessor;

                InputPart.ClientControl = GuiPreprocessor as IxrivoUserControl;
                ((IIxrivoUserControl)GuiPreprocessor).BuildContent();

                InputPart.Children.Add(VariantViewer);
                DockingManager.SetState(VariantViewer, DockState.Document);

                InputPart.ActivateWindow(SavePart.Name);
                DockingManager.SetState(SavePart, DockState.Document);
                // The save panel is made active and non-closable, so it stays open while the user
                // edits.
                DockingManager.SetCanClose(SavePart, false);
            }
            else
            {
                ((IIxrivoUserControl)GuiPreprocessor).BuildContent();
            }
            // The calculate button's visibility follows HideCalcButton on every show, so a changed
            // setting takes effect here.
            CalcButton.Visibility = HideCalcButton
                                        ? Visibility.Collapsed
                                        : Visibility.Visible;
        }

        private void ShowPostprocessorControl()
        {
            // Does the same one-time swap as ShowPreprocessorControl, this time for the output
            // view and the result list in ResultsPart.
            var resultContainer = ResultViewer.Parent as ContentControl;
            if (resultContainer != null)
            {
                resultContainer.Content = null;
                resultContainer.Content = GuiPostprocessor;

                ResultsPart.ClientControl = GuiPostprocessor as IxrivoUserControl;
                ((IIxrivoUserControl)GuiPostprocessor).BuildContent();

                ResultsPart.Children.Add(ResultViewer);
                DockingManager.SetState(ResultViewer, DockState.Document);
            }
            else
            {
                ((IIxrivoUserControl)GuiPostprocessor).BuildContent();
            }
        }

        private void VariantViewerLoad(ITDTaskFile taskFile)
        {
            if (!Util.CheckLicenсe())
            {
                LicenceErrorMsg();
                return;
            }

            var variant = (VariantTDTask)taskFile;
            TbVariantLabel.Text = TbVariantName.Text = variant.Label;
            TbDescription.Text = variant.Description;
            // The editor is shown before TDTask.Load runs, so it appears even if the load then
            // fails. A failure is only reported.
            ShowPreprocessorControl();

            if (!TDTask.Load(variant))
            {
                MessageBox.Show(string.Format(Properties.Resources.TDTVError1, variant.Label),
                                Properties.Resources.TDTFVWarningMessage3, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void ResultViewerLoad(ITDTaskFile taskFile)
        {
            if (!Util.CheckLicenсe())
            {
                LicenceErrorMsg();
                return;
            }

            if (GuiPostprocessor == null)
            {
                return;
            }

            var result = (ResultTDTask)taskFile;
            TbVariantLabel.Text = TbVariantName.Text = result.Label;
            TbDescription.Text = result.Description;
            ShowPostprocessorControl();

            if (!TDTask.Load(result))
            {
                MessageBox.Show(string.Format(Properties.Resources.TaskViewer_Error, result.Label),
                                Properties.Resources.TDTFVWarningMessage3, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            // Process runs even after a failed load, using whatever OutputData the task holds at
            // that point.
            GuiPostprocessor.Process(TDTask.OutputData);
        }

        protected override bool DerivedBuildContent()
        {
            // Returns false without touching the view until the task, the preprocessor and the
            // projects directories are all set. GuiPostprocessor is optional.
            if (TDTask == null)
            {
                return false;
            }

            if (GuiPreprocessor == null)
            {
                return false;
            }

            if (ProjectsDirectories == null)
            {
                return false;
            }

            // When BindPreprocessorToTask is on, which is the default, a failed bind stops the
            // build with an error message.
            if (BindPreprocessorToTask && !TDTask.BindPreprocessor(GuiPreprocessor))
            {
                MessageBox.Show(Properties.Resources.TaskViewer_Error1, Properties.Resources.TDTFVWarningMessage3, MessageBoxButton.OK,
                                MessageBoxImage.Error);
                return false;
            }

            TbTaskLabel.Text = TDTask.Label;

            VariantViewer.TaskFiles = TDTask.Variantes;
            VariantViewer.BuildContent();

            // The result tab is made closable just before it is closed, and it is locked open
            // whenever it is shown.
            if (HideResultTab)
            {
                DockingManager.SetCanClose(ResultsPart, true);
                dm.ExecuteClose(ResultsPart);
            }
            else
            {
                dm.ActivateWindow(ResultsPart.Name);
                DockingManager.SetCanClose(ResultsPart, false);
                UpdateResultList();
            }

            return true;
        }

        public ITDModuleTask<ITDInputData, ITDOutputData> TDTask { get; set; }

        public ITDGuiPreprocessor<ITDInputData> GuiPreprocessor { get; set; }

        public ITDGuiPostprocessor GuiPostprocessor { get; set; }

        public IEnumerable<string> ProjectsDirectories { get; set; }

        public bool BindPreprocessorToTask { get; set; }

        private void CalculateButtonClick(object sender, RoutedEventArgs e)
        {
            if (TDTask != null && GuiPreprocessor != null)
            {
                // A calculation needs a current variant. Without one, the user is sent to the save
                // panel to save or load a variant first.
                if (TDTask.CurrentVariant == null)
                {
                    MessageBox.Show(Properties.Resources.TaskViewer_WarningMessage1, Properties.Resources.TDTFVWarningMessage3, MessageBoxButton.OK, MessageBoxImage.Warning);
                    InputPart.ActivateWindow(SavePart.Name);
                    return;
                }

                ErrorCollector errors;
                if (GuiPreprocessor.Validate(out errors))
                {
                    WaitWindowApi.ShowWaitWindow();
                    // When the preprocessor is not bound to the task, its input is transformed and
                    // handed to the task before each run. When it is bound, no transfer happens
                    // here.
                    if (!BindPreprocessorToTask)
                    {
                        var input = GuiPreprocessor.Transform();
                        TDTask.SetInputData(input);   
                    }
                    var result = TDTask.Calculate();
                    // The wait window closes before any message box appears, whether the run
                    // succeeded or failed.
                    WaitWindowApi.CloseWaitWindow();

                    if (!result)
                    {
                        MessageBox.Show(Properties.Resources.TaskViewer_Error2, Properties.Resources.TDTFVWarningMessage3, MessageBoxButton.OK,
                                        MessageBoxImage.Error);
                    }

                    // The result list is refreshed and the result tab selected even after a failed
                    // run.
                    UpdateResultList();
                    dm.SelectItem(ResultsPart);
                    if(GuiPostprocessor != null)
                    {
                        ShowPostprocessorControl();
                        GuiPostprocessor.Process(TDTask.OutputData);
                    }
                }
                else
                {
                    MessageBox.Show(string.Format(Properties.Resources.TaskViewer_Error3, errors), Properties.Resources.TDTFVWarningMessage3, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        private void SaveProjectClick(object sender, RoutedEventArgs e)
        {
            var taskName = TbVariantName.Text;

            if (string.IsNullOrEmpty(taskName))
            {
                MessageBox.Show(Properties.Resources.TaskViewer_TaskNameMessage, string.Empty, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // Rejects any name that contains a character from FileNameNotValidChars, because the
            // name becomes both a folder name and a file name below.
            if (Enumerable.Any(CommonUtil.FileNameNotValidChars, taskName.Contains))
            {
                MessageBox.Show(Properties.Resources.TaskViewer_Error4 + GenericHelper.GetSequence(CommonUtil.FileNameNotValidChars, " "),
                                Properties.Resources.TaskViewer_Error5, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // A variant with the same label is overwritten at its existing file path only after a
            // Yes. No and Cancel both return without saving.
            var sameLabelVariant = Util.FindVariant(TDTask.Variantes, taskName);
            if (sameLabelVariant != null)
            {
                if (MessageBox.Show(Properties.Resources.TaskViewer_SavingWarning, Properties.Resources.TDTFVWarningMessage3, MessageBoxButton.YesNoCancel, MessageBoxImage.Warning) ==
                    MessageBoxResult.Yes)
                {
                    if (TDTask.Save(sameLabelVariant.FileInfo.FullName, taskName, TbDescription.Text, true))
                    {
                        MessageBox.Show(Properties.Resources.TaskViewer_SavingMessage, string.Empty,
                                        MessageBoxButton.OK, MessageBoxImage.Information);
                        TbVariantLabel.Text = taskName;
                    }
                    else
                    {
                        MessageBox.Show(string.Format(Properties.Resources.TaskViewer_SavingError, taskName), Properties.Resources.TDTFVWarningMessage3,
                                        MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
                return;
            }

            string projectsDirectory;
            // With more than one projects directory the user picks one. Cancelling that dialog
            // gives null, which is handled below.
            if (ProjectsDirectories.Count() > 1)
            {
                projectsDirectory = ProjectsDirectories.ShowSelectDialog(Properties.Resources.TaskViewer_SavingCatalogue);
            }
            else
            {
                projectsDirectory = ProjectsDirectories.First();
            }

            if(projectsDirectory == null)
            {
                MessageBox.Show(Properties.Resources.TaskViewer_NoChooseCatalogue, Properties.Resources.TaskViewer_Error5, MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            // Each variant gets its own folder named after it, holding an .xml file of the same
            // name, for example <dir>\Beam\Beam.xml.
            var pathSaveVariant = projectsDirectory + "\\" + taskName;

            // The name appears twice in the saved path, once as the folder and once as the file,
            // hence the halving. Example: a 59-character directory gives (259 - 59) / 2 - 6 = 94.
            var maxLenght = (259 - projectsDirectory.Length) / 2 - 6; //(-_000.xml) = 6 символов
            if (TbVariantName.Text.Length > maxLenght)
            {
                MessageBox.Show(Properties.Resources.TaskViewer_SavingError1 + maxLenght + Properties.Resources.TaskViewer_SavingError2,
                                Properties.Resources.TaskViewer_Error5, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // If the folder already exists it is reused, since CreateDirectory does not fail on an
            // existing folder.
            System.IO.Directory.CreateDirectory(pathSaveVariant);

            var pathSaveFile = pathSaveVariant + "\\" + taskName + ".xml";

            if (TDTask.Save(pathSaveFile, taskName, TbDescription.Text, true))
            {
                MessageBox.Show(Properties.Resources.TaskViewer_SavingMessage, string.Empty, MessageBoxButton.OK, MessageBoxImage.Information);
                TbVariantLabel.Text = taskName;
            }
            else
            {
                MessageBox.Show(string.Format(Properties.Resources.TaskViewer_SavingError, taskName), Properties.Resources.TDTFVWarningMessage3,
                                MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// The list is rebuilt from the task's variants, so removed results and results of removed
        /// variants drop out. Newer variants come first, and within a variant, newer results come first.
        /// </summary>
        private void UpdateResultList()
        {
            _results.Clear();
            var variants = TDTask.Variantes.OrderByDescending(v => v.CreationTime);
            foreach (var variant in variants)
            {
                var results = variant.Results.OrderByDescending(r => r.CreationTime);
                foreach (var result in results)
                {
                    // Contains skips a result object that was already added under an earlier
                    // variant.
                    if (!_results.Contains(result))
                    {
                        _results.Add(result);
                    }    
                }
            }
            // BuildContent copies this list into the viewer.
            ResultViewer.TaskFiles = _results;
            ResultViewer.BuildContent();
        }
        
        private static void LicenceErrorMsg()
        {
            var result = new System.Text.StringBuilder();
            // Each termination message becomes one line of the error box.
            foreach (var item in LicenceControl.Instance.TerminationMessages)
            {
                result.AppendLine(item);
            }

            MessageBox.Show(result.ToString(), "Licenсe Manager", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        #region Implementation of IUserSettings

        public bool USLoad(XElement xElement)
        {
            // Only an element whose name is the user-settings root name is accepted. Any other
            // element returns false and changes nothing.
            if (xElement.Name != UserSettingsHelper.RootName) return false;
            // The current values are handed to TryGetValue by ref as starting values and are then
            // written back to the properties.
            bool hideCalcButton = HideCalcButton, hideResultTab = HideResultTab;
            xElement.TryGetValue("HideCalcButton", ref hideCalcButton);
            xElement.TryGetValue("HideResultTab", ref hideResultTab);
            HideCalcButton = hideCalcButton;
            HideResultTab = hideResultTab;
            return true;
        }

        public XElement USSave()
        {
            // These element names match the ones USLoad reads.
            return new XElement(UserSettingsHelper.RootName,
                                new XElement("HideCalcButton", HideCalcButton),
                                new XElement("HideResultTab", HideResultTab));
        }

        /// <summary>
        /// Настройки применяются построением содержимого (кнопка расчета и вкладка результатов).
        /// </summary>
        public bool ApplyUserSettings()
        {
            CalcButton.Visibility = HideCalcButton ? Visibility.Collapsed : Visibility.Visible;
            // Returns BuildContent's result, so it stays false until the task, the preprocessor
            // and the directories are set.
            return BuildContent();
        }
        #endregion
    }
}
