/*
 * Keeps a numeric property and its text form in step and reports text that won't parse through
 * INotifyDataErrorInfo. Derived classes call SetValue from the number's setter and SetValueText
 * from the text's setter, passing both property names and both backing fields. Errors are stored
 * by the text property's name, with at most one message each, and HasErrors is true while any
 * entry remains.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ReactiveUI;

namespace ControlPanel.Common.CustomData;

public class NotifyDataErrorInfoImpl : ReactiveObject, INotifyDataErrorInfo
{
    public IEnumerable GetErrors(string propertyName)
    {
        // A null name, or a name with no stored error, yields an empty sequence.
        if (propertyName != null && _errorsMap.TryGetValue(propertyName, out var errors))
        {
            return errors;
        }

        return Enumerable.Empty<string>();
    }

    public bool HasErrors => _errorsMap.Count > 0;

    public event EventHandler<DataErrorsChangedEventArgs>? ErrorsChanged;

    protected void SetValue(double value, string valueName, string valueTextName, ref double outValue, ref string outValueText)
    {
        if (outValue.Equals(value))
        {
            return;
        }

        outValue = value;
        this.RaisePropertyChanged(valueName);

        // Invariant culture makes the text round-trip through SetValueText's invariant parse; 1.5
        // becomes "1.5" whatever the UI culture.
        var newValueText = value.ToString(System.Globalization.CultureInfo.InvariantCulture);

        // Also update the text counterpart to keep them in sync.
        if (!outValueText.Equals(newValueText))
        {
            outValueText = newValueText;
            this.RaisePropertyChanged(valueTextName);
        }

        // Assigning a number replaces whatever text was typed, so a pending parse error on that
        // text is dropped.
        ClearErrors(valueTextName);
    }

    protected void SetValueText(string value, string valueName, string valueTextName, ref double outValue, ref string outValueText)
    {
        if (outValueText == value)
        {
            return;
        }

        outValueText = value;
        this.RaisePropertyChanged(valueTextName);

        // Blank text records an error but leaves the last good number in place.
        if (string.IsNullOrWhiteSpace(value))
        {
            SetError(valueTextName, "Enter a number");
            return;
        }

        // Float style accepts a sign, a decimal point and an exponent but no thousands separators,
        // so " 2.5e1 " trims and parses to 25.
        if (double.TryParse(value.Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var num))
        {
            // Valid value parsed — clear any previous error and apply the new value.
            ClearErrors(valueTextName);

            if (!outValue.Equals(num))
            {
                outValue = num;

                this.RaisePropertyChanged(valueName);
            }
        }
        else
        {
            SetError(valueTextName, $"'{value}' is not a valid number");
        }
    }

    private readonly Dictionary<string, List<string>> _errorsMap = new();

    private void SetError(string property, string message)
    {
        // Overwrites any earlier message, so each property holds exactly one.
        _errorsMap[property] = [message];

        ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(property));
        this.RaisePropertyChanged(nameof(HasErrors));
    }

    private void ClearErrors(string property)
    {
        if (_errorsMap.Remove(property))
        {
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(property));
            this.RaisePropertyChanged(nameof(HasErrors));
        }
    }
}
