// Stand-in for the program's SignalR hub (sign-in and billing), on 127.0.0.1:5000 at /hubs/aihub.
// Login hands out a user for a phone number with no balance (unpaid); Consume charges it;
// SetYunbi is for tests alone.
using System.Collections.Concurrent;
using Microsoft.AspNetCore.SignalR;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddSignalR();
var app = builder.Build();
app.MapHub<AiHub>("/hubs/aihub");
app.Run("http://127.0.0.1:5000");

public class User
{
    public long Id { get; set; }
    public string Phone { get; set; } = "";
    public string NickName { get; set; } = "";
    public int Yunbi { get; set; }
    public bool Enabled { get; set; }
}

public class AiHub(ILogger<AiHub> log) : Hub
{
    static readonly ConcurrentDictionary<long, User> Users = new();

    public User Login(string phone) =>
        Users.GetOrAdd(long.Parse(phone), id => new User { Id = id, Phone = phone, NickName = "用户" + phone[^4..], Enabled = true });

    public void Consume(long userId, int amount, int consumeType, string text)
    {
        lock (Users)
        {
            if (!Users.TryGetValue(userId, out var user) || user.Yunbi < amount)
                throw new HubException("余额不足");
            user.Yunbi -= amount;
            log.LogInformation("charge user {Id}: {Amount} for type {Type}, text {Text}; balance {Yunbi}", userId, amount, consumeType, text, user.Yunbi);
        }
    }

    public void SetYunbi(long userId, int yunbi)
    {
        lock (Users) Users[userId].Yunbi = yunbi;
    }
}
