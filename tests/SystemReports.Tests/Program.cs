namespace SystemReports.Tests
{
    public static class Program
    {
        /// <summary>
        /// The test host does not use this entry point; MulticastDnsTests starts the assembly with
        /// its argument inside a private network namespace.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length == 1 && args[0] == "mdns-in-namespace")
                return MulticastDnsTests.AdvertiseAndSayGoodbye();

            return 2;
        }
    }
}
