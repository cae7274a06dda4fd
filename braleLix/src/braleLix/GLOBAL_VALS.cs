namespace braleLix
{
    public static class GLOBAL_VALS
    {
        // Leads every XML body posted to Rover, and is stripped from what goes into the Rover log.
        public const string XML_ENCODING_NODE = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";

        // An update frequency holding this word runs the updater at logon rather than every n days.
        public const string Updater_Login = "login";

        // The updater program (tellaLin/).
        public const string UpdaterName = "tellaLin";
    }
}
