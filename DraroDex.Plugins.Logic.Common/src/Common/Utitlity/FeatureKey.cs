/*
 * Holds a pair of string keys, set by the constructor and settable afterwards.
 */
namespace DraroDex.Plugins.Logic.Common.Common.Utitlity
{
    public class FeatureKey
    {
        public string Key1 { get; set; }

        public string Key2 { get; set; }

        public FeatureKey(string pKey1, string pKey2)
        {
            Key1 = pKey1;
            Key2 = pKey2;
        }
    }
}
