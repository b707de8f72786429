using System.Collections.Generic;
using System.Linq;
using Wcf.MessageContracts.Onvif;

namespace VMSManagedDevices.Onvif.Clients
{
    /// <summary>
    /// What a device's analytics offer: the channel of each video source configuration, the
    /// event messages the device describes by topic, and per analytics configuration its rules;
    /// Build turns these into the rule definitions the server is offered.
    /// </summary>
    internal class AnalyticsConfiguration
    {
        private List<VcaRuleDef> _ruleDefs = new List<VcaRuleDef>();

        /// <summary>
        /// Channel number by video source configuration token.
        /// </summary>
        public Dictionary<string, int> Channels { get; set; } = new Dictionary<string, int>();

        public EventPropertiesConfiguration EventPropertiesConfiguration { get; } = new EventPropertiesConfiguration();

        public AnalyticsRuleConfiguration AnalyticsRuleConfiguration { get; } = new AnalyticsRuleConfiguration();

        /// <summary>
        /// One definition per rule; its topics are those of the rule's messages that the device's
        /// event properties describe too.
        /// </summary>
        public void Build()
        {
            var ruleDefs = new List<VcaRuleDef>();
            foreach (var vaConfig in AnalyticsRuleConfiguration.VideoAnalyticsConfigs.Values)
            {
                foreach (var rule in vaConfig.Rules.Values)
                {
                    ruleDefs.Add(new VcaRuleDef
                    {
                        ConfigurationToken = vaConfig.VideoAnalyticsConfiguration.token,
                        RuleName = rule.Config.Name,
                        RuleType = rule.Config.Type?.Name,
                        Topics = rule.RuleDescription?.Messages?
                            .Select(x => x.ParentTopic)
                            .Where(x => x != null && EventPropertiesConfiguration.ConfigDescriptionMessages.ContainsKey(x))
                            .Distinct()
                            .ToList() ?? new List<string>(),
                        Rows = vaConfig.Rows,
                        Columns = vaConfig.Columns
                    });
                }
            }

            _ruleDefs = ruleDefs;
        }

        public bool HasConfiguration()
        {
            return _ruleDefs.Count > 0 || EventPropertiesConfiguration.ConfigDescriptionMessages.Count > 0;
        }

        public IList<VcaRuleDef> GetRuleDefs()
        {
            return _ruleDefs;
        }
    }

    internal class EventPropertiesConfiguration
    {
        /// <summary>
        /// The device's event message descriptions by topic.
        /// </summary>
        public Dictionary<string, ConfigDescriptionMessages> ConfigDescriptionMessages { get; } = new Dictionary<string, ConfigDescriptionMessages>();
    }

    internal class AnalyticsRuleConfiguration
    {
        /// <summary>
        /// By video analytics configuration token.
        /// </summary>
        public Dictionary<string, VaConfig> VideoAnalyticsConfigs { get; } = new Dictionary<string, VaConfig>();
    }

    /// <summary>
    /// One video analytics configuration with its rules by name and, for a cell motion engine,
    /// its cell grid.
    /// </summary>
    internal class VaConfig
    {
        public VaConfig(VideoAnalyticsConfiguration videoAnalyticsConfiguration)
        {
            VideoAnalyticsConfiguration = videoAnalyticsConfiguration;
        }

        public VideoAnalyticsConfiguration VideoAnalyticsConfiguration { get; }

        public CellLayout CellLayout { get; set; }

        public int Rows { get; set; }

        public int Columns { get; set; }

        public Dictionary<string, Rule> Rules { get; } = new Dictionary<string, Rule>();
    }

    /// <summary>
    /// A configured rule with the device's description of its type (null when the device does not
    /// describe it).
    /// </summary>
    internal class Rule
    {
        public Rule(Config config, ConfigDescription ruleDescription)
        {
            Config = config;
            RuleDescription = ruleDescription;
        }

        public Config Config { get; }

        public ConfigDescription RuleDescription { get; }
    }

    /// <summary>
    /// A video content analysis rule as the server is offered it.
    /// </summary>
    internal class VcaRuleDef
    {
        public string ConfigurationToken { get; set; }

        public string RuleName { get; set; }

        public string RuleType { get; set; }

        public List<string> Topics { get; set; }

        public int Rows { get; set; }

        public int Columns { get; set; }
    }
}
