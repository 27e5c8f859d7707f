/*
 * Immutable record pairing a connection log message with its timestamp.
 */
namespace MelvoVik.Client.Models;

public record ConnectionLog(string Text, DateTime LogTime);
