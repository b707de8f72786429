/*
 * A templated control that holds an integer Value between Minimum and Maximum, which default to 0
 * and 100. The template's PART_ButtonSpinner steps Value by one on each spin, and pointer entry
 * moves focus to that spinner.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
namespace ControlPanel.Common.Controls;
public class ReadOnlyNumericUpDown : TemplatedControl
{
	public static readonly StyledProperty<int> ValueProperty = AvaloniaProperty.Register<ReadOnlyNumericUpDown, int>("Value", 0);

	public static readonly StyledProperty<int> MinimumProperty = AvaloniaProperty.Register<ReadOnlyNumericUpDown, int>("Minimum", 0);

	public static readonly StyledProperty<int> MaximumProperty = AvaloniaProperty.Register<ReadOnlyNumericUpDown, int>("Maximum", 100);

	private ButtonSpinner? _spinner;

	public int Value
	{
		get
		{
			return GetValue(ValueProperty);
		}
		set
		{
			SetValue(ValueProperty, value);
		}
	}

	public int Minimum
	{
		get
		{
			return GetValue(MinimumProperty);
		}
		set
		{
			SetValue(MinimumProperty, value);
		}
	}

	public int Maximum
	{
		get
		{
			return GetValue(MaximumProperty);
		}
		set
		{
			SetValue(MaximumProperty, value);
		}
	}

	protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
	{
		base.OnApplyTemplate(e);
		// The old spinner's Spin handler is removed before the new part is looked up, so
		// reapplying the template does not step Value twice per spin.
		if (_spinner != null)
		{
			_spinner.Spin -= OnButtonSpinnerSpin;
		}
		_spinner = e.NameScope.Find<ButtonSpinner>("PART_ButtonSpinner");
		if (_spinner != null)
		{
			_spinner.Spin += OnButtonSpinnerSpin;
			_spinner.PointerEntered += OnPointerEntered;
		}
	}

	private void OnButtonSpinnerSpin(object? sender, SpinEventArgs e)
	{
		// Steps stop at the limits but do not pull an out-of-range Value back. For example, with
		// Value 150 and Maximum 100, Increase does nothing and Decrease gives 149.
		if (e.Direction == SpinDirection.Increase)
		{
			if (Value < Maximum)
			{
				Value++;
			}
		}
		else if (Value > Minimum)
		{
			Value--;
		}
	}

	private void OnPointerEntered(object? sender, PointerEventArgs e)
	{
		_spinner?.Focus();
	}
}
