/*
 * Shared constants for the plugin logic: import column keys, color hex codes and names, attribute
 * keys, numeric object type ids and a system type string, plus a generic WPF command. The constant
 * classes only hold literal values that other code compares against or writes out. RelayCommand
 * wraps two delegates so a view model can expose an action as an ICommand and have WPF query
 * whether it is enabled.
 */
using System;
using System.Windows.Input;

namespace DraroDex.Plugins.Logic.Common
{
    /// <summary>
    /// Keys come in two spellings: lower snake_case identifiers, and spaced, capitalized header
    /// texts (the VI members plus Year through Threat Level).
    /// </summary>
    public class LPRImportColumn
    {
        public const string LicensePlateNumber = "license_plate_number";
        public const string Country = "country";
        public const string IssuingEntity = "issuing_entity";
        public const string OwnerFirstName = "owner_first_name";
        public const string OwnerLastName = "owner_last_name";
        public const string LicensePlateNumberVI = "License Plate";
        public const string CountryStateVI = "Country/State";
        public const string Year = "Year";
        public const string Make = "Make";
        public const string Model = "Model";
        public const string Color = "Color";
        public const string FirstName = "First Name";
        public const string LastName = "Last Name";
        public const string ThreatLevel = "Threat Level";
    }
    /// <summary>
    /// Hex strings in #RRGGBB form, matched by member name to ColorNameConstant; Aqua and Navy
    /// exist only as names, with no hex entry here.
    /// </summary>
    public class ColorConstant
    {
        public const string BlackColor = "#000000";
        public const string GrayColor = "#808080";
        public const string WhiteColor = "#FEFEFE";
        public const string BrownColor = "#81481F";
        public const string OrangeColor = "#EA5428";
        public const string GoldColor = "#E18C0B";
        public const string YellowColor = "#FEFE54";
        public const string GreenColor = "#377E22";
        public const string BlueColor = "#0000F4";
        public const string RedColor = "#D00404";
        public const string PinkColor = "#FF69B4";
        public const string PurpleColor = "#9400D3";
        public const string VioletColor = "#8719CA";
        public const string BeigeColor = "#C7A167";
    }
    public class ColorNameConstant
    {
        public const string BlackColor = "Black";
        public const string GrayColor = "Gray";
        public const string WhiteColor = "White";
        public const string BrownColor = "Brown";
        public const string OrangeColor = "Orange";
        public const string GoldColor = "Gold";
        public const string YellowColor = "Yellow";
        public const string GreenColor = "Green";
        public const string BlueColor = "Blue";
        public const string RedColor = "Red";
        public const string PinkColor = "Pink";
        public const string PurpleColor = "Purple";
        public const string VioletColor = "Violet";
        public const string BeigeColor = "Beige";
        public const string AquaColor = "Aqua";
        public const string NavyColor = "Navy";
    }

    public class AttributeConstant
    {
        #region Face

        public const string Gender = "gender";
        public const string Age = "age";
        public const string Hair = "hair";

        #endregion

        #region People

        public const string Top = "top";
        public const string Bottom = "bottom";
        public const string Sunglasses = "sunglasses";
        public const string Beard = "beard";
        public const string Mask = "mask";
        public const string Bag = "bag";
        public const string Shoes = "shoes";

        #endregion

        #region Vehicle
        /// <summary>
        /// These keys differ from the AttributeMigrate spellings for the same concepts, e.g. "type"
        /// here versus "vehicletype" there.
        /// </summary>
        public const string VehicleSpeed = "vehiclespeed";
        public const string VehicleType = "type";
        public const string VehicleColor = "color";
        public const string Direction = "movingdirection";
        #endregion
        #region LPR
        public const string CountryState = "countrystates";
        public const string BrandModel = "brandmodel";
        public const string Owner = "owner";
        #endregion
        public const string Hat = "hat";
    }

    /// <summary>
    /// Alternate attribute keys: each value is a different string from the AttributeConstant member
    /// of the same name, so matching one set will not match the other.
    /// </summary>
    public class AttributeMigrate
    {
        public const string VehicleType = "vehicletype";
        public const string VehicleColor = "vehiclecolor";
        public const string CountryState = "countrystate";
        public const string Direction = "direction";
    }

    public class ObjectTypeConstant
    {
        public const int People = 0;
        public const int Face = 1;
        public const int Vehicle = 2;
        public const int LPR = 3;
        /// <summary>
        /// Container reuses LPR's value 3, so a check for 3 cannot tell a container from an LPR
        /// object.
        /// </summary>
        public const int Container = LPR;
    }

    public class OCRImportColumn
    {
        public const string LicensePlateNumber = "license_plate_number";
        public const string LicensePlateNumberVI = "License Plate";
    }

    public class SystemServerConstant
    {
        public const string VMSServerSystemType = "vms";
    }

    /// <summary>
    /// Parameters arrive as object and are cast to T in both CanExecute and Execute.
    /// </summary>
    public class RelayCommand<T> : ICommand
    {
        #region Fields

        readonly Predicate<T> _canExecute;
        readonly Action<T> _execute;

        #endregion // Fields

        #region Constructors

        public RelayCommand(Predicate<T> canExecute, Action<T> execute)
        {
            _canExecute = canExecute;
            // Only execute is required; a null canExecute means the command is always enabled.
            _execute = execute ?? throw new ArgumentNullException("execute");
        }

        #endregion // Constructors

        #region ICommand Members

        public bool CanExecute(object parameter)
        {
            try
            {
                // The cast can throw, e.g. a null parameter when T is a value type, or a parameter
                // of another type.
                return _canExecute == null || _canExecute((T)parameter);
            }
            catch
            {
                // Any exception from the cast or the predicate leaves the command enabled rather
                // than failing the query.
                return true;
            }
        }

        public event EventHandler CanExecuteChanged
        {
            add
            {
                // Handlers attach to CommandManager.RequerySuggested, which WPF raises when it
                // re-evaluates commands; CommandManager.InvalidateRequerySuggested forces a
                // re-query.
                CommandManager.RequerySuggested += value;
            }
            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }

        public void Execute(object parameter)
        {
            // No CanExecute check and no exception handling here: a bad cast or an exception from
            // the delegate reaches the caller.
            _execute((T)parameter);
        }

        #endregion // ICommand Members
    }
}
