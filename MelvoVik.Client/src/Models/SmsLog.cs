/*
 * Immutable SMS history entry that also exposes display labels for its direction and outcome.
 */
using MelvoVik.Client.Enums;

namespace MelvoVik.Client.Models;

public record SmsLog(SmsDirection SmsDirection, string FromPhoneNo, string ToPhoneNo, string Text, DateTime LogTime, bool Success)
{
    public string SmsDirectionNm => SmsDirection.ToStringJp();

    /// <summary>
    /// A true Success maps to one fixed Japanese label and a false Success to another.
    /// </summary>
    public string SuccessJp => Success ? "完了" : "失敗";
}
