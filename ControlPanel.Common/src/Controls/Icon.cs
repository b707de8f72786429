/*
 * Defines a templated control with no logic of its own. It exposes a content object, a content
 * data template and a template selector as styled properties, so that its control template and
 * styles can bind to them and set them.
 */
using Avalonia;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
namespace ControlPanel.Common.Controls;
public class Icon : TemplatedControl
{
	public static readonly StyledProperty<object?> ContentProperty = AvaloniaProperty.Register<Icon, object?>("Content");

	public static readonly StyledProperty<IDataTemplate?> ContentTemplateProperty = AvaloniaProperty.Register<Icon, IDataTemplate?>("ContentTemplate");

	/// <summary>
	/// The selector is typed as IDataTemplate, the same type as ContentTemplate.
	/// </summary>
	public static readonly StyledProperty<IDataTemplate?> ContentTemplateSelectorProperty = AvaloniaProperty.Register<Icon, IDataTemplate?>("ContentTemplateSelector");

	public object? Content
	{
		get
		{
			return GetValue(ContentProperty);
		}
		set
		{
			SetValue(ContentProperty, value);
		}
	}

	public IDataTemplate? ContentTemplate
	{
		get
		{
			return GetValue(ContentTemplateProperty);
		}
		set
		{
			SetValue(ContentTemplateProperty, value);
		}
	}

	public IDataTemplate? ContentTemplateSelector
	{
		get
		{
			return GetValue(ContentTemplateSelectorProperty);
		}
		set
		{
			SetValue(ContentTemplateSelectorProperty, value);
		}
	}
}
