/*
 * Immutable record of one SMS send attempt: its result id, message part count and success flag.
 */
namespace MelvoVik.Client.Models
{
    public record SmsSentResult( string ResultId,int PartsCount,bool Success );

   
}
