using System.ComponentModel;
using System.Text.Json;
using MelvoVik.Client.Enums;
using MelvoVik.Client.Extentions;
using MelvoVik.Client.Models;
using MelvoVik.Client.Models.Async;
using MelvoVik.Core.Models;
using Microsoft.AspNetCore.SignalR.Client;
using Xunit;

namespace MelvoVik.Tests;

/// <summary>
/// The rules that the jobs rest on.
/// </summary>
public class RuleTests
{
    [Fact]
    public void RandomRetryPolicy_Waits2To4Seconds_AndGivesUpAfter1000Retries()
    {
        var policy = new RandomRetryPolicy();
        var delays = Enumerable.Range(0, 200).Select(x => policy.NextRetryDelay(new RetryContext { PreviousRetryCount = x })!.Value).ToList();
        Assert.All(delays, x => Assert.Contains(x.TotalSeconds, new[] { 2.0, 3.0, 4.0 }));
        Assert.Equal(3, delays.Distinct().Count());
        Assert.NotNull(policy.NextRetryDelay(new RetryContext { PreviousRetryCount = 1000 }));
        Assert.Null(policy.NextRetryDelay(new RetryContext { PreviousRetryCount = 1001 }));
    }

    [Fact]
    public void SmsLog_LabelsDirectionAndResult()
    {
        var sent = new SmsLog(SmsDirection.Send, "1", "2", "t", DateTime.Now, true);
        var received = new SmsLog(SmsDirection.Recieve, "1", "2", "t", DateTime.Now, false);
        Assert.Equal(("送信", "完了"), (sent.SmsDirectionNm, sent.SuccessJp));
        Assert.Equal(("受信", "失敗"), (received.SmsDirectionNm, received.SuccessJp));
        Assert.Equal("", ((SmsDirection)0).ToStringJp());
    }

    [Fact]
    public void Raise_NamesTheMemberReadOffTheSender_AndRefusesOtherExpressions()
    {
        var status = new SendStatus();
        var raised = new List<(object?, string?)>();
        status.PropertyChanged += (s, e) => raised.Add((s, e.PropertyName));
        status.SendCount = 3;
        Assert.Equal([(status, "SendCount")], raised);

        PropertyChangedEventHandler handler = (s, e) => { };
        Assert.Throws<ArgumentException>(() => handler.Raise(() => 1));
        Assert.Throws<ArgumentException>(() => handler.Raise(() => status.PhoneNo!.Length));
        ((PropertyChangedEventHandler?)null).Raise(() => 1);
    }

    [Fact]
    public void SmsSentAwaiter_CompletesWhenEveryPartReported_FailingIfAnyFailed()
    {
        var awaiter = new SmsSentAwaiter("r1", 2);
        SmsSentAwaiter.SetPartResult("r1", true);
        Assert.False(awaiter.Task.IsCompleted);
        SmsSentAwaiter.SetPartResult("r1", false);
        Assert.Equal(new SmsSentResult("r1", 2, false), awaiter.Task.Result);
    }

    [Fact]
    public void CoreModels_RoundTripAsJson()
    {
        var request = new SendScheduledSmsRequestContent(new DateTime(2026, 12, 13, 0, 0, 0, DateTimeKind.Utc));
        var response = new SendScheduledSmsResponse(false, [Guid.NewGuid()]);
        Assert.Equal(request, JsonSerializer.Deserialize<SendScheduledSmsRequestContent>(JsonSerializer.Serialize(request)));
        var back = JsonSerializer.Deserialize<SendScheduledSmsResponse>(JsonSerializer.Serialize(response))!;
        Assert.False(back.Success);
        Assert.Equal(response.ListNgScheduleId, back.ListNgScheduleId);
    }
}
