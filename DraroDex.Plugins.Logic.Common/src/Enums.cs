using System.Diagnostics;
using System.IO;

namespace DraroDex.Plugins.Logic.Common
{
    /// <summary>Labels of the boxes cod returns, in the order of CODHelper's index (people, face, vehicle).</summary>
    public enum ClassificationDetect { PEOPLE, FACE, CAR, TRUCK }

    /// <summary>AttributeSettingItem.Type values (see Constants.AttributeType).</summary>
    public static class EType
    {
        public const int Body = (int)Constants.AttributeType.People;
        public const int Face = (int)Constants.AttributeType.Face;
        public const int Car = (int)Constants.AttributeType.Vehicle;
        public const int LPR = (int)Constants.AttributeType.LPR;
    }

    public enum AI_ATTRIBUTE_TYPE
    {
        SEARCH_PERSON = Constants.AttributeType.People,
        SEARCH_VEHICLE = Constants.AttributeType.Vehicle,
        SEARCH_LPR = Constants.AttributeType.LPR
    }

    /// <summary>The vehicle attribute settings ("type", "color") that the vehicle search and watch list share.</summary>
    public enum TypeAttributeEnum { Both = Constants.AttributeType.Vehicle }

    public static class EventMonitorTypeEnum { public const int LPR = (int)Constants.AttributeType.LPR; }

    /// <summary>User.Language codes, as keys of AppConstant.Language; the languages below follow its 19 entries.</summary>
    public static class ELangCode { public const int EN = 6; }

    public enum EnumLanguage { Japanese = 20, BrazilianPortuguese, CanadianFrench, FrenchGabon, Mexican, MexicanSpanish }

    /// <summary>Tab indexes of the watch-list set-up window (Utilities.CurrentWatchlistTabIndex).</summary>
    public enum EnumWatchlistTab { People, Face, Vehicle, LPR, OCR, Container }

    public static class FaceSearchControl
    {
        /// <summary>FaceSearchViewModel.SelectedTab values.</summary>
        public static class FaceSearchTabStatus
        {
            public const int Watchlist = 0;
            public const int PhotoUpload = 1;
        }
    }

    /// <summary>Further names for the relay mode of the NetworkCommunicationMode setting.</summary>
    public static class CommunicationMode { public const int DraroDexApi = Constants.NetworkCommunicationMode.IAG; }
    public static class NetworkCommunicationModeEnum { public const int WCF = Constants.NetworkCommunicationMode.IAG; }
    public static class NetworkMode { public const int Mode3 = Constants.NetworkCommunicationMode.IAG; }
    public static class ServerMode { public const int AgentClient = Constants.NetworkCommunicationMode.IAG; }
    public static class EventSettingEnum
    {
        public static class NetworkCommun { public const int MQTT = Constants.NetworkCommunicationMode.IAG; }
    }

    public static class LaunchProcess
    {
        /// <summary>Starts the program at <paramref name="filePath"/> in its own folder, without a window when <paramref name="isHidden"/>.</summary>
        public static Process StartProcessWithFile(string filePath, bool isHidden)
        {
            var startInfo = new ProcessStartInfo(filePath)
            {
                WorkingDirectory = Path.GetDirectoryName(filePath),
                UseShellExecute = false,
                CreateNoWindow = isHidden,
                WindowStyle = isHidden ? ProcessWindowStyle.Hidden : ProcessWindowStyle.Normal
            };
            return Process.Start(startInfo);
        }
    }
}
