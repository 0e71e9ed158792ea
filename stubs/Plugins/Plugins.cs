// Stand-ins for the phone plug-ins (interstitial ads, mail composer, promo, ad banners): each
// call prints one line of what the player would see. Nothing is ever shown as bought.
using System;

public static class ChartboostAndroid
{
    public static void showInterstitial(string location) => Console.WriteLine("[ad] full-screen interstitial ad");
}

public static class EtceteraAndroid
{
    public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML, string attachmentFilePath = null) =>
        Console.WriteLine($"[mail] to \"{toAddress}\", subject \"{subject}\"" + (attachmentFilePath == null ? "" : $", attached {attachmentFilePath}"));
}

public static class PPPromoBinding
{
    public static void triggerCustomEvent(string eventName) => Console.WriteLine($"[promo] {eventName}");
    public static void moreGreatApps() => Console.WriteLine("[promo] more great apps");
}

public static class OpenAdjustBinding
{
    public const int AdBannerPositionTop = 0;
    public const int AdBannerPositionBottom = 1;

    public static void destroyBanner() => Console.WriteLine("[banner] removed");
    public static void createBanner(int position) => Console.WriteLine("[banner] at the " + (position == AdBannerPositionTop ? "top" : "bottom"));
}
