using Avalonia;
using Avalonia.Controls;
using Avalonia.Threading;
using ControlPanelEditor.ViewModels;
using ControlPanelEditorIntegration.Interface;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Diagnostics;
using Xunit;

namespace ControlPanelEditor.Tests
{
	/// <summary>
	/// The editor as a host starts it: App.Services holds the host, App builds the window and its
	/// MainViewModel. Disposing closes the window and stops the view model's update threads.
	/// </summary>
	public sealed class Editor : IDisposable
	{
		public Editor(FakeHost? host)
		{
			App.Services = host is null ? null : new ServiceCollection().AddSingleton<IExternalApp>(host).BuildServiceProvider();
			Application.Current!.OnFrameworkInitializationCompleted();
			Window = DesktopEditorApp.Lifetime.MainWindow!;
			Window.Show();
			Dispatcher.UIThread.RunJobs();
			Vm = (MainViewModel)Window.DataContext!;
		}

		public Window Window { get; }

		public MainViewModel Vm { get; }

		public TilesEditorViewModel Tiles => Assert.IsType<TilesEditorViewModel>(Vm.CurrentEditorVM);

		public ListEditorViewModel List => Assert.IsType<ListEditorViewModel>(Vm.CurrentEditorVM);

		/// <summary>
		/// Runs the posted UI work and lays the window out again.
		/// </summary>
		public void Pump()
		{
			Dispatcher.UIThread.RunJobs();
			Window.UpdateLayout();
			Dispatcher.UIThread.RunJobs();
		}

		/// <summary>
		/// Waits for work of the value-update thread, running UI work meanwhile.
		/// </summary>
		public static void WaitFor(Func<bool> condition)
		{
			var watch = Stopwatch.StartNew();
			while (!condition())
			{
				if (watch.Elapsed > TimeSpan.FromSeconds(10))
					throw new TimeoutException("The condition was not met in time.");
				Dispatcher.UIThread.RunJobs();
				System.Threading.Thread.Sleep(20);
			}
		}

		public void Dispose()
		{
			Window.Close();
			Vm.Dispose();
			App.Services = null;
		}
	}
}
