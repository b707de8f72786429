/*
 * Declares a contract for opening preference, suitable-example, attribute-setting and
 * version-update windows. Each method takes one argument, a view model, a Window or a
 * PluginVersionItem, and none returns a result.
 */
using DraroDex.Plugins.Logic.Common.Domain.Classes;
using DraroDex.Plugins.Logic.Common.SampleApp.ViewModels;
using DraroDex.Plugins.Logic.Common.ViewModels;
using System.Windows;

namespace DraroDex.Plugins.Logic.Common.IServices;

public interface IShowDialogService
{
    public void ShowPreferenceControl(PreferenceViewModel preferenceViewModel);
    public void ShowSuitableExampleControl(Window window);
    public void ShowSuitableExampleControlPreview(NewRegistrationViewModel viewmodel);
    public void ShowAttributeSettingWindow(AttributeSettingViewModel vm);
    public void OpenUpdateNewVersionWindow(PluginVersionItem pluginVersion);
}
