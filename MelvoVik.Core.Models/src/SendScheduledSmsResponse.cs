using System;
using System.Collections.Generic;

namespace MelvoVik.Core.Models {
    /// <summary>
    /// Record equality compares the list by reference, not by its contents.
    /// </summary>
    public record SendScheduledSmsResponse(bool Success, List<Guid> ListNgScheduleId);
}
