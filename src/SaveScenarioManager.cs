using System;
using System.IO;
using System.Windows;
using Docu_Generator.Common;
using Docu_Generator.Common.Configuration;
using Docu_Generator.Common.Enums;
using Docu_Generator.Common.Factory;
using Docu_Generator.Localization;
using Docu_Generator.UI;
using Docu_Generator.ViewModel;
using Microsoft.Win32;

namespace Docu_Generator
{
	/// <summary>
	/// Represents a manager that helps to operate scenario.
	/// </summary>
	public class SaveScenarioManager
	{
        private static readonly object SyncRoot = new Object();
		private static volatile SaveScenarioManager instance;

		private SaveScenarioManager() {}

		/// <summary>
		/// Gets an instance of scenario manager.
		/// </summary>
		public static SaveScenarioManager Instance
		{
			get
			{
				if (instance == null)
				{
					lock (SyncRoot)
					{
						if (instance == null)
						{
							instance = new SaveScenarioManager();
						}
					}
				}

				return instance;
			}
		}

		/// <summary>
		/// Saves a scenario as a word document.
		/// </summary>
		/// <returns>"<c>true</c>", if an user complete the dialog with "OK" action.</returns>
		public bool SaveToWord() { return Save(SaveDialogType.Word); }

		/// <summary>
		/// Saves a scenario as a MHTML document.
		/// </summary>
		/// <returns>"<c>true</c>", if an user complete the dialog with "OK" action.</returns>
		public bool SaveToHtml() { return Save(SaveDialogType.Html); }

		/// <summary>
		/// Saves a scenario as a scenario (dscn) file.
		/// </summary>
		/// <returns>"<c>true</c>", if an user complete the dialog with "OK" action.</returns>
		public bool SaveScenario() { return Save(SaveDialogType.Dscn); }

		/// <summary>
		/// Сохраняет текущий сценарий.
		/// </summary>
		/// <param name="isConvert">
		/// <c>true</c>, if next converting is needed.
		/// <c>false</c>, if sacanrio does not convert.
		/// </param>
		/// <returns></returns>
		public bool Save(bool isConvert = false)
		{
		    FirstSaveOptionsViewModel firstOptionsVM = null;

			string templatePath;

			// An empty DefaultTempalte means "no template" and skips the options window; null or a
			// path to a missing file opens it; an existing file is used as is.
			if (SessionConfiguration.Instance.DefaultTempalte != string.Empty)
			{
				if (SessionConfiguration.Instance.DefaultTempalte == null ||
					!File.Exists(SessionConfiguration.Instance.DefaultTempalte))
				{
					var firstOptionsView = new FirstSaveOptionsViewWindow(null, isConvert);

                    if (firstOptionsView.ShowDialog() == false)
                    {
                        return false;
                    }

				    firstOptionsVM = firstOptionsView.DataContext as FirstSaveOptionsViewModel;

                    // If the DataContext is not a FirstSaveOptionsViewModel, templatePath becomes
                    // null and the options below fall back to GeneralConfiguration.
                    templatePath = firstOptionsVM?.TemplatePath;
				}
				else
				{
					templatePath = SessionConfiguration.Instance.DefaultTempalte;
				}

			}
			else
			{
				templatePath = string.Empty;
			}

		    bool isDscn = false;
		    bool isWord = false;

            // Scenario output takes priority over Word when both boxes are checked; with no
            // options window, Word is used only when MsWordInspector reports it is available.
            if (firstOptionsVM != null)
            {
                if (firstOptionsVM.IsDscnChecked)
                {
                    isDscn = true;
                }
                else if (firstOptionsVM.IsWordChecked)
                {
                    isWord = true;
                }
            }
            else
            {
                isWord = MsWordInspector.Instance.IsAvailable;
            }

			// The loop repeats only after an IOException, so the user can close a locked file and
			// try again; every other path leaves it.
			while (true)
			{
				SaveFileDialog saveDialog;

			    if (isDscn)
			    {
                    saveDialog = DialogFactory.GetSaveDscn();
			    }
                else
			    {
			        if (isWord)
			        {
			            saveDialog = DialogFactory.GetSaveWord();
			        }
			        else
			        {
			            saveDialog = DialogFactory.GetSaveHtml();
			        }
			    }

				string resultPath;

				// The dialog is skipped only when both PackageName and an existing ResultPath are
				// set; then the name is built directly, for example "C:\Out" and "Guide" give
				// "C:\Out\Guide.doc" or "C:\Out\Guide.mht".
				if (string.IsNullOrEmpty(SessionConfiguration.Instance.PackageName) ||
				    string.IsNullOrEmpty(SessionConfiguration.Instance.ResultPath) ||
				    !Directory.Exists(SessionConfiguration.Instance.ResultPath))
				{
					if (!string.IsNullOrEmpty(SessionConfiguration.Instance.ResultPath) &&
						Directory.Exists(SessionConfiguration.Instance.ResultPath))
					{
					    saveDialog.InitialDirectory = SessionConfiguration.Instance.ResultPath;
					}

					if (!string.IsNullOrEmpty(SessionConfiguration.Instance.PackageName))
					{
					    saveDialog.FileName = SessionConfiguration.Instance.PackageName;
					}
					

					if (saveDialog.ShowDialog().Value == false)
					{
						return false;
					}

					resultPath = saveDialog.FileName;
				}
				else
				{
					resultPath = SessionConfiguration.Instance.ResultPath + "\\" + SessionConfiguration.Instance.PackageName;
                    
                    // A checked scenario box yields ".dscn" here as well.
                    if (isDscn)
                    {
                        resultPath += ".dscn";
                    }
                    else if (isWord)
                    {
                        resultPath += ".doc";
                    }
                    else
                    {
                        resultPath += ".mht";
                    }
				}

			    string extensionResultPath = Path.GetExtension(resultPath);
                
				// A name with no extension ends the save with false, and nothing is written.
				if (string.IsNullOrEmpty(extensionResultPath))
				{
					return false;
				}
                    
				DocumentGenerator generator = null;

				switch (extensionResultPath.ToLower())
				{
				    case ".dscn":
						// A scenario file is written on its own and no document is generated.
						SaveDscn(resultPath);
						return true;
				    case ".doc":
				        {
				            generator = new DocumentGenerator((template, name) => new WordDocument(template));

                            // Every document save also writes a .dscn next to it, e.g. "Guide.doc"
                            // gets "Guide.dscn", unless this call is only a conversion.
                            if (!isConvert)
                            {
                                string dscnPath = Path.ChangeExtension(resultPath, ".dscn");

                                SaveDscn(dscnPath);
                            }

				            break;
				        }
				    case ".docx":
				        {
				            generator = new DocumentGenerator((template, name) => new WordXDocument(template));

                            if (!isConvert)
                            {
                                string dscnPath = Path.ChangeExtension(resultPath, ".dscn");

                                SaveDscn(dscnPath);
                            }

				            break;
				        }
				    case ".html":
				    case ".htm":
				        {
				            generator = new DocumentGenerator((template, name) => new HtmlDocument(template, name));

                            if (!isConvert)
                            {
                                string dscnPath = Path.ChangeExtension(resultPath, ".dscn");

                                SaveDscn(dscnPath);
                            }

				            break;
				        }
				    case ".mht":
				    case ".mhtml":
				        {
				            generator = new DocumentGenerator((template, name) => new MhtmlDocument(template, name));

                            if (!isConvert)
                            {
                                string dscnPath = Path.ChangeExtension(resultPath, ".dscn");

                                SaveDscn(dscnPath);
                            }

				            break;
				        }

				    default:
				        {
				            // An extension that no document is written for ends the save with false,
				            // as a missing one does, and nothing is written.
				            return false;
				        }
				}
                    // A failed write of a locked file shows a message and loops back, reopening
                    // the dialog unless the path comes from the session settings; Cancel on the
                    // message ends the save with false.
                    try
                    {
                        generator.GenerateReport(ScreenshotRepository.Instance.Items, templatePath, resultPath,
                        firstOptionsVM?.IsShowMousePosition ?? GeneralConfiguration.IsShowMousePosition,
                        firstOptionsVM?.IsSaveUserAction ?? GeneralConfiguration.IsSaveUserAction,
                        firstOptionsVM?.IsShowStartedApplicationInfo ?? GeneralConfiguration.IsShowStartedApplicationInfo, 
                        firstOptionsVM?.IsShowContentOfEditFields ?? GeneralConfiguration.IsShowContentOfEditFields);

                        break;
                    }
                    catch (IOException)
                    {
                        if (MessageBox.Show(TranslationManager.Instance.Translate("SaveOptionsView.FileLocked") as string,
                            TranslationManager.Instance.Translate("AboutView.FormProductName") as string,
                            MessageBoxButton.OKCancel, MessageBoxImage.Exclamation) == MessageBoxResult.Cancel)
                        {
                            return false;
                        }

                        continue;
                    }

                    catch (Exception ex)
                    {
                        // Other generation errors are logged, and the save ends with false.
                        Log.Warn("Some problems dulring generating scenario.", ex);
                        return false;
                    }
				}

				return true;
			}

		/// <summary>
		/// Saves a scenario with the specified settings.
		/// </summary>
		/// <param name="type">A converting type of saving document (Word or MHTML).</param>
		/// <returns>"<c>true</c>", if an user complete the dialog with "OK" action.</returns>
		private bool Save(SaveDialogType type)
		{
			SaveFileDialog saveDialog = this.GetSaveFileDialog(type);

			if (saveDialog.ShowDialog().Value == false)
			{
				return false;
			}

			if (type == SaveDialogType.Dscn)
			{
				SaveDscn(saveDialog.FileName);
				return true;
			}

			// EndsWith("mht") after ToLower, so "guide.MHT" also selects MHTML; ".mhtml" does not.
			return this.SaveDocument(type, saveDialog.FileName.ToLower().EndsWith("mht"), saveDialog.FileName);
		}

		/// <summary>
		/// Saves an instance to the specified dialog type.
		/// </summary>
		/// <param name="type">A converting type of saving document ("<c>SaveDialogType.Word</c>" or "<c>SaveDialogType.Html</c>").</param>
		/// <param name="isMht"><c>"true</c> if file extension ends with "<c>mht</c>"; otherwise "<c>false</c>".</param>
		/// <param name="resultPath">A resulting path of document.</param>
		/// <returns>"<c>true</c>", if an user complete the dialog with "OK" action.</returns>
		private bool SaveDocument(SaveDialogType type, bool isMht, string resultPath)
		{
		    string templatePath;

		    SaveOptionsViewModel saveOptionsViewModel = null;

			// Same template rule as Save(bool): empty skips the options window, null or a missing
			// file opens it, an existing file is used.
			if (SessionConfiguration.Instance.DefaultTempalte != string.Empty)
			{
				if (SessionConfiguration.Instance.DefaultTempalte == null ||
					!File.Exists(SessionConfiguration.Instance.DefaultTempalte))
				{
					var saveOptionsView = new SaveOptionsViewWindow(type == SaveDialogType.Html, null);

				    if (saveOptionsView.ShowDialog() == false)
				    {
				        return false;
				    }

				    saveOptionsViewModel = saveOptionsView.DataContext as SaveOptionsViewModel;

				    templatePath = saveOptionsViewModel?.TemplatePath;
				}
				else
				{
				    templatePath = SessionConfiguration.Instance.DefaultTempalte;
				}
			}
			else
			{
				// DefaultTempalte is empty in this branch, so the generator receives an empty
				// template path.
				templatePath = SessionConfiguration.Instance.DefaultTempalte;
			}

		    DocumentGenerator generator;

			// Word is chosen by dialog type, not by extension; the HTML type then splits on isMht.
			if (type == SaveDialogType.Word)
			{
                generator = new DocumentGenerator((template, name) => new WordDocument(template));

			}
			else if (isMht)
			{
                generator = new DocumentGenerator((template, name) => new MhtmlDocument(template, name));
            }
			else
			{
                generator = new DocumentGenerator((template, name) => new HtmlDocument(template, name));
            }

            // A locked file shows the same message as Save(bool) and ends the save with false.
            try
            {
                generator.GenerateReport(ScreenshotRepository.Instance.Items, templatePath, resultPath, 
                    saveOptionsViewModel?.IsShowMousePosition ?? GeneralConfiguration.IsShowMousePosition, 
                    saveOptionsViewModel?.IsSaveUserAction ?? GeneralConfiguration.IsSaveUserAction, 
                    saveOptionsViewModel?.IsShowStartedApplicationInfo ?? GeneralConfiguration.IsShowStartedApplicationInfo, 
                    saveOptionsViewModel?.IsShowContentOfEditFields ?? GeneralConfiguration.IsShowContentOfEditFields);
            }
            catch (IOException)
            {
                MessageBox.Show(TranslationManager.Instance.Translate("SaveOptionsView.FileLocked") as string,
                    TranslationManager.Instance.Translate("AboutView.FormProductName") as string,
                    MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return false;
            }

            return true;
		}

		/// <summary>
		/// Сохраняет сценарий в формат dscn по наиболее полному имени файла.
		/// </summary>
		/// <param name="fileName">Имя файла.</param>
		private void SaveDscn(string fileName)
		{
			DscnPackageManager.SaveDscnPackage(fileName);
			RecentFilesManager.Add(fileName);
		}

		/// <summary>
		/// Gets "<c>SaveFileDialog</c>" with the specified settings.
		/// </summary>
		/// <param name="type">A converting type of saving document ("<c>SaveDialogType.Word</c>" or "<c>SaveDialogType.Html</c>").</param>
		/// <returns>"<c>SaveFileDialog</c>" with the specified settings.</returns>
		private SaveFileDialog GetSaveFileDialog(SaveDialogType type)
		{
			switch (type)
			{
				// document mht
				case SaveDialogType.Html:
                    return DialogFactory.GetSaveHtml();
				// document doc
				case SaveDialogType.Word:
                    return DialogFactory.GetSaveWord();
				// document scenario
				case SaveDialogType.Dscn:
                    return DialogFactory.GetSaveDscn();
			}

			return null;
		}
	}
}
