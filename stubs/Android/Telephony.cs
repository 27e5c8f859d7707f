// Stand-in for Android's telephony: the phone's SIMs, their SMS radio and the SMS they receive (Android.Telephony, Android.Provider.Telephony).
using Android.App;
using Android.Content;

namespace Android.Telephony
{
    public class SubscriptionInfo(int subscriptionId, string number)
    {
        public int SubscriptionId { get; } = subscriptionId;
        public string? Number { get; } = number;
    }

    public class SubscriptionManager
    {
        public const string ExtraSubscriptionIndex = "android.telephony.extra.SUBSCRIPTION_INDEX";

        /// <summary>The SIMs in the phone.</summary>
        public static List<SubscriptionInfo> Sims { get; set; } = new();

        public static SubscriptionManager? From(Context? context) => new();

        public IList<SubscriptionInfo>? ActiveSubscriptionInfoList => Sims;
    }

    public class SmsMessage(string originatingAddress, string messageBody)
    {
        public string? OriginatingAddress { get; } = originatingAddress;
        public string? MessageBody { get; } = messageBody;
    }

    /// <summary>The radio of one SIM: it prints each part it sends and reports it through the part's PendingIntent.</summary>
    public class SmsManager(SubscriptionInfo sim)
    {
        public static SmsManager? GetSmsManagerForSubscriptionId(int subscriptionId) =>
            new(SubscriptionManager.Sims.Single(x => x.SubscriptionId == subscriptionId));

        public IList<string>? DivideMessage(string? text)
        {
            // GSM 7-bit text fits 160 characters a message, other text (UCS-2) 70; the header of a
            // multipart message takes 7 and 3 of each part.
            var gsm = text!.All(char.IsAscii);
            var size = text.Length > (gsm ? 160 : 70) ? (gsm ? 153 : 67) : (gsm ? 160 : 70);
            return text.Chunk(size).Select(x => new string(x)).ToList();
        }

        public void SendMultipartTextMessage(string? destinationAddress, string? scAddress, IList<string>? parts,
            IList<PendingIntent>? sentIntents, IList<PendingIntent>? deliveryIntents)
        {
            if (string.IsNullOrEmpty(destinationAddress))
                throw new ArgumentException("Invalid destinationAddress");
            if (parts is not { Count: > 0 })
                throw new ArgumentException("Invalid message body");

            for (var i = 0; i < parts.Count; i++)
            {
                Console.WriteLine($"radio: {sim.Number} >> {destinationAddress} [{i + 1}/{parts.Count}] {parts[i]}");
                sentIntents?[i].Send(Result.Ok);
            }
        }
    }
}

namespace Android.Provider
{
    public static class Telephony
    {
        public static class Sms
        {
            public static class Intents
            {
                /// <summary>The radio stand-in hands the received parts over as SmsMessage objects in the "pdus" extra.</summary>
                public static global::Android.Telephony.SmsMessage[]? GetMessagesFromIntent(Intent? intent) =>
                    intent?.GetExtra("pdus") as global::Android.Telephony.SmsMessage[];
            }
        }
    }
}
