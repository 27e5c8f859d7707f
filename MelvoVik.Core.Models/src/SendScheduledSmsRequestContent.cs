using System;

namespace MelvoVik.Core.Models {
    /// <param name="UtcTime">The date and time in UTC when the message should be sent.</param>
    public record SendScheduledSmsRequestContent(DateTime UtcTime);
}
