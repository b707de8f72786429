/*
 * Reads a semicolon-separated container map file once, turns its rows into cached lists of
 * container map entries, unique companies and unique cities, and builds a country list from the
 * platform's region data. LoadContainerMapInformation drives this: ReadContainerMapFile fills the
 * shared dataRead buffer, GetCountries rebuilds Countries, and each row is then normalized and
 * added to the caches before the buffer is emptied. The Get methods are case-insensitive lookups
 * over those static lists, so they depend on LoadContainerMapInformation having filled them first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DraroDex.Plugins.Logic.Common.Common;
using DraroDex.Plugins.Logic.Common.Models.Class.Container;
using DraroDex.Plugins.Logic.Common.Models.ContainerMap;
using Microsoft.VisualBasic;

namespace DraroDex.Plugins.Logic.Common.Common.Utitlity
{
    public static class ContainerMapHelper
    {
        #region Properties

        /// <summary>
        /// Column indexes into each split line: company code, company name, city, country.
        /// </summary>
        private const int CompanyCd = 0;
        private const int Company = 1;
        private const int City = 2;
        private const int Country = 3;
        /// <summary>
        /// GetCountries drops any region whose two-letter code, lowercased, equals an entry here,
        /// so entries must be lowercase to match.
        /// </summary>
        private static List<string> VaxtorNotSupportCountries { get; set; } = new List<string>();

        // Cache to store container map information
        public static List<ContainerMapInfor> ListOfContainerMap { get; set; }

        // Cache countries, with ADR as the first entry
        public static List<Country> Countries { get; set; } 

        // Cache cities
        public static List<City> Cities { get; set; }

        // Cache company
        public static List<Company> Companies { get; set; }

        // Temp variable
        static List<string[]> dataRead = new List<string[]>();

        #endregion
        #region Private method
        /// <summary>
        /// Read container map from file
        /// </summary>
        private static void ReadContainerMapFile()
        {
            // Clearing first keeps a repeated read from appending to rows left by an earlier one.
            dataRead.Clear();
            // Path.Combine gets a single argument here, so the path is simply the settings path
            // joined to the literal with its backslashes.
            var path = Path.Combine(DraroDexFactory.PluginSettingPath + "\\Common\\Data\\containers_map.txt");
            // Each line becomes one row; LoadContainerMapInformation indexes up to field 3, so
            // every line needs at least four fields.
            foreach (var item in System.IO.File.ReadLines(path))
            {
                var data = item.Split(';');
                dataRead.Add(data);
            }
        }
        #endregion
        #region Public method

        /// <summary>
        /// Load container information from file and cache it for reference.
        /// </summary>
        public static void LoadContainerMapInformation()
        {
            // Loading only runs while the container map cache is null or empty, so after one
            // successful load later calls do nothing.
            if (ListOfContainerMap != null && ListOfContainerMap.Count > 0)
            {
            }
            else
            {
                ReadContainerMapFile();
                // Countries is rebuilt before the empty-file check, so it is filled even when the
                // file has no rows.
                GetCountries();
               
                // On an empty file Cities, Companies and ListOfContainerMap keep their previous
                // values, which are null on a first call.
                if (dataRead.Count == 0) return;

                Cities = new List<City>();
                Companies = new List<Company>();
                ListOfContainerMap = new List<ContainerMapInfor>();

                List<string> cityNames = new List<string>();
                List<string> companyNames = new List<string>();
                List<string> companyCd = new List<string>();
               
                City city = null;
                Company company = null;
                ContainerMapInfor containerMap = null;
                int tempId=1;
                string strStandardCityName = string.Empty;
                foreach (var info in dataRead)
                {
                    // The city is standardized before any comparison, e.g. "  NEW york " becomes
                    // "New York", so spelling and case variants fall into one city.
                    strStandardCityName=MakeStandardCityName(info[City].Trim());

                    // Store whole container map information(Company cd, Company, City and Country)
                    
                    string country = info[Country];
                    // Any country containing "hong kong" or "hongkong" becomes "Hong Kong SAR" and
                    // any containing "taiwan" becomes "Taiwan"; all others keep the file text
                    // untrimmed.
                    if (info[Country].ToLower().Contains("hong kong") || info[Country].ToLower().Contains("hongkong"))
                    {
                        country = "Hong Kong SAR";
                    }
                    else if (info[Country].ToLower().Contains("taiwan"))
                    {
                        country = "Taiwan";
                    }
                    // Code drops the company code's last character, e.g. "ABCU" gives "ABC", so
                    // the code field must not be empty.
                    containerMap = new ContainerMapInfor()
                    {
                       Id=tempId,
                       Code = info[CompanyCd].Substring(0, info[CompanyCd].Length - 1),
                       CompanyOwner = info[Company],
                       CityOwner = strStandardCityName,
                       OriginalCityOwner = info[City],
                       CountryOwner = country
                    };
                    ListOfContainerMap.Add(containerMap);

                    // Store List of unique Company
                    if (!companyCd.Contains(info[Company]))
                    {
                        // Uniqueness is by company name, so only the first row for a company sets
                        // its city and country; ValueText keeps the full code including the
                        // character Code drops.
                        company = new Company
                        {
                            DisplayText = info[Company],
                            ValueText = info[CompanyCd],
                            OwnerCity = strStandardCityName,
                            OwnerCountry = country
                        };
                        companyCd.Add(info[Company]);
                        Companies.Add(company);
                    }
                    
                    // Store List of unique CIty
                    if (!cityNames.Contains(strStandardCityName))
                    {
                        // The first row for each standardized city decides its country;
                        // OriginalName keeps that row's trimmed, unstandardized spelling.
                        city = new City
                        {
                            DisplayText = strStandardCityName,
                            ValueText = strStandardCityName,
                            OwnerConutry = country.Trim(),
                            OriginalName = info[City].Trim()
                        };
                        cityNames.Add(strStandardCityName);
                        Cities.Add(city);
                    } 
                }
                // Remove if City name is empty
                if (Cities.Count > 0)
                {
                    // A blank city field standardizes to "", which went into Cities once like any
                    // name; this filter removes it.
                    Cities = Cities.Where(x => !string.IsNullOrEmpty(x.DisplayText)).ToList();
                }
                
                // The raw rows are no longer needed once the caches exist, so the buffer is
                // emptied and its capacity released.
                dataRead.Clear();
                dataRead.TrimExcess();
            }

        }

        /// <summary>
        /// Matches the country stored on each city, which is the normalized form such as "Hong Kong
        /// SAR"; a null or empty name gives an empty list.
        /// </summary>
        public static List<City> GetCitiesByCountryName(string countryName)
        {
            List<City> results = new List<City>();
            if (!string.IsNullOrEmpty(countryName))
            {
                results = Cities.Where(x => !string.IsNullOrEmpty(x.OwnerConutry) && x.OwnerConutry.ToLower() == countryName.ToLower()).ToList();
            }
            return results;
        }

        /// <summary>
        /// A null or empty name returns a new blank Country, while a name with no match returns
        /// null from FirstOrDefault.
        /// </summary>
        public static Country GetCountryByName(string countryName)
        {
            Country result = new Country();
            if (!string.IsNullOrEmpty(countryName))
            {
                result = Countries.FirstOrDefault(x => !string.IsNullOrEmpty(x.DisplayText) && x.DisplayText.ToLower() == countryName.ToLower());
            }
            return result;
        }
        /// <summary>
        /// Codes are the two-letter region codes or "ADR"; empty input returns a blank Country and
        /// an unmatched code returns null.
        /// </summary>
        public static Country GetCountryByCode(string countryCode)
        {
            Country result = new Country();
            if (!string.IsNullOrEmpty(countryCode))
            {
                result = Countries.FirstOrDefault(x => !string.IsNullOrEmpty(x.ValueText) && x.ValueText.ToLower() == countryCode.ToLower());
            }
            return result;
        }
        /// <summary>
        /// Compares against standardized city names; empty input gives a blank City, no match gives
        /// null.
        /// </summary>
        public static City GetCityByName(string cityName)
        {
            City result = new City();
            if (!string.IsNullOrEmpty(cityName))
            {
                result = Cities.FirstOrDefault(x => !string.IsNullOrEmpty(x.DisplayText) && x.DisplayText.ToLower() == cityName.ToLower());
            }
            return result;
        }
        /// <summary>
        /// Each company holds only the city of its first row, so it is returned for that one city;
        /// names are compared trimmed and lowercased.
        /// </summary>
        public static List<Company> GetCompaniesByCityName(string cityName)
        {
            List<Company> results = new List<Company>();
            if (!string.IsNullOrEmpty(cityName))
            {
                results = Companies.Where(x => x.OwnerCity.ToLower().Trim() == cityName.ToLower().Trim()).ToList();
            }
            return results;
        }

        /// <summary>
        /// Empty input gives a blank Company; an unmatched name gives null.
        /// </summary>
        public static Company GetCompanyByName(string companyName)
        {
            Company result = new Company();
            if (!string.IsNullOrEmpty(companyName))
            {
                result = Companies.FirstOrDefault(x => !string.IsNullOrEmpty(x.DisplayText) && x.DisplayText.ToLower() == companyName.ToLower());
            }
            return result;
        }

        /// <summary>
        /// Splits on single spaces, skips the empty pieces left by repeated spaces, capitalizes
        /// each word's first character and lowercases the rest, then joins with single spaces; "hO
        /// CHI minh" becomes "Ho Chi Minh" and whitespace-only input gives "".
        /// </summary>
        public static string MakeStandardCityName(string cityName)
        {
            var results = string.Empty;
            cityName = cityName.Trim();
            string[] arrName = cityName.Split(' ');
            for (int i = 0; i < arrName.Length; i++)
            {
                if (string.IsNullOrEmpty(arrName[i].Trim())) continue;
                var firstChar = arrName[i].Substring(0, 1);
                var restChars = arrName[i].Substring(1);

                arrName[i] = firstChar.ToUpper() + restChars.ToLower();

                results += arrName[i] + " ";
            }
            return results.Trim();
        }

        /// <summary>
        /// Derives one Country per two-letter region code from every specific culture; the
        /// dictionary keyed by that code keeps a single region per code.
        /// </summary>
        public static void GetCountries()
        {
            // This dictionary will have the Key as 2 letter region name and the Value as the region details.
            Dictionary<string, System.Globalization.RegionInfo> dicRegions = new Dictionary<string, System.Globalization.RegionInfo>();

            // Get all of the specific culture infos...
            var specificCultureInfos = System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.SpecificCultures);

            // Loop through each culture info in all of the specific culture infos...
            foreach (var info in specificCultureInfos)
            {
                // Cultures whose name yields no region throw CultureNotFoundException and are
                // skipped.
                try
                {
                    // Get the specific region for the current culture info...
                    var specificRegionInfo = new System.Globalization.RegionInfo(info.Name);

                    // Add the info to our dictionary...
                    // Several infos share the same 2 letter region name; the last one wins.
                    dicRegions[specificRegionInfo.TwoLetterISORegionName] = specificRegionInfo;
                }
                catch (System.Globalization.CultureNotFoundException)
                {
                }
            }
            // Keeps regions with a two-letter code that is not excluded and sorts them by English
            // name; the code fills both ValueText and CountryCode.
            var model = dicRegions
            .Where((c=> !string.IsNullOrEmpty(c.Value.TwoLetterISORegionName)
                && c.Value.TwoLetterISORegionName.Length == 2
                && !VaxtorNotSupportCountries.Any(x => x.Equals(c.Value.TwoLetterISORegionName.ToLower()))
            ))
            .Select(c => new Country
            {
                ValueText = c.Value.TwoLetterISORegionName,
                DisplayText = c.Value.EnglishName, 
                CountryCode = c.Value.TwoLetterISORegionName
            }).ToList()
            .OrderBy(p => p.DisplayText)
            .ToList();
            // The "ADR" entry is always placed first, ahead of the sorted regions, and each call
            // replaces the whole Countries list.
            Countries = new List<Country>() { new Country() { CountryCode="ADR", DisplayText="ADR", ValueText = "ADR" }};
            Countries.AddRange(model);
        }

        public static System.Collections.ObjectModel.ObservableCollection<Country> GetCountriesExceptADR()
        {
            // Drops entries whose trimmed, lowercased display text is "adr" and wraps the rest in
            // a new collection each call, so changing it leaves Countries untouched.
            return new System.Collections.ObjectModel.ObservableCollection<Country>(Countries.Where(x => x.DisplayText.Trim().ToLower() != "adr").ToList());
        }
        #endregion
    }
}
