// The start program: does Android's part and no more. It starts the app's process (MainApplication) and
// its launcher activity (MainActivity, which opens the window of App) on the phone stand-in, then hands
// the phone to the person at the console, who reads the screen and types commands (see "help").
using Android.Content;
using Branevel.Mobile;
using Branevel.Mobile.Platforms.Android;
using StandIn.Device;

// GlobalSetting.Instance reads this variable once, when it is first used. A blank or unset value
// is therefore replaced with the local server before anything reads it, and a value already set is
// kept.
if (string.IsNullOrWhiteSpace(Environment.GetEnvironmentVariable(GlobalSetting.ServerUrlVariable)))
	Environment.SetEnvironmentVariable(GlobalSetting.ServerUrlVariable, "http://127.0.0.1:5080");

// The user and the Shown handler are set before the app starts, so dialogs and lines shown during
// start-up already reach the console.
var user = new ConsoleUser();
Essentials.Boot(Path.Combine(AppContext.BaseDirectory, "phone-preferences.json"));
Phone.User = user;
Phone.Shown += line => Console.WriteLine("  * " + line);
await Essentials.RunAsync(() =>
{
	Phone.Start(new MainApplication());
	Phone.StartActivity(new Intent(Phone.Application, typeof(MainActivity)) { Action = "android.intent.action.MAIN" });
	return Task.CompletedTask;
});

// Counts only pushes that carry a URL, so each one gets its own messageId: m1, m2, and so on.
var pushes = 0;
while (true)
{
	await Settle();
	if (Phone.HasQuit)
		break;
	await Essentials.Ui.DispatchAsync(Screen.Render); // a web view shown anew starts loading
	// Settles again, so the screen printed below shows the page that the render above set loading.
	await Settle();
	// Reading Asking prints the oldest waiting prompt. The screen is printed only when no question
	// waits.
	if (!user.Asking)
		Console.WriteLine(await Essentials.Ui.DispatchAsync(Screen.Render));
	Console.Write("> ");
	var line = Console.ReadLine();
	if (line == null || line.Trim() == "quit")
		break;
	// A waiting question takes the whole raw line as its answer, so a reply such as "2" is not
	// read as a command.
	if (user.Answer(line))
		continue;
	// Splits into at most three words, the last keeping its spaces: "type 2 hello world" gives
	// type, 2 and "hello world".
	var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
	try
	{
		// A bad number, an index out of range or any other failure is printed with "  ! " and the
		// loop goes on.
		await Essentials.Ui.DispatchAsync(() => Run(words));
	}
	catch (Exception e)
	{
		Console.WriteLine("  ! " + e.Message);
	}
}

void Run(string[] words)
{
	switch (words.FirstOrDefault())
	{
		case "tap": Screen.Tap(int.Parse(words[1]), words.Length > 2 ? int.Parse(words[2]) : 1); break;
		case "type": Screen.Type(int.Parse(words[1]), words.Length > 2 ? words[2] : ""); break;
		case "back": Screen.Back(); break;
		case "home": Screen.LeaveAndComeBack(); break;
		case "open": Phone.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(words[1]))); break;
		case "offline": Essentials.Connectivity.Switch(false); break;
		case "online": Essentials.Connectivity.Switch(true); break;
		case "push":
			// push TITLE|BODY[|URL]: a message of the messaging service, opening URL on the site when tapped
			var parts = string.Join(" ", words.Skip(1)).Split('|');
			var data = new Dictionary<string, string> { ["title"] = parts[0], ["body"] = parts.ElementAtOrDefault(1) ?? "" };
			if (parts.Length > 2)
				data["itbl"] = $"{{\"defaultAction\":{{\"type\":\"openUrl\",\"data\":\"{parts[2]}\"}},\"campaignId\":1,\"templateId\":1,\"messageId\":\"m{++pushes}\"}}";
			Phone.ReceivePush(data);
			break;
		case "notifications":
			for (var i = 0; i < Phone.Notifications.Count; i++)
				Console.WriteLine($"  [{i + 1}] {Phone.Notifications[i].Title} — {Phone.Notifications[i].Text}");
			break;
		// N is 1-based, as numbered by the notifications command.
		case "notification": Phone.Tap(Phone.Notifications[int.Parse(words[1]) - 1]); break;
		case "install": Phone.InstalledPackages[words[1]] = true; break;
		case "notifications-allowed": Phone.NotificationsEnabled = words.ElementAtOrDefault(1) != "no"; break;
		default:
			Console.WriteLine("  commands: tap N [LINE] | type N TEXT | back | home (leave and come back) | open URL | offline | online | push TITLE|BODY[|URL]");
			Console.WriteLine("            notifications | notification N | notifications-allowed [no] | install PACKAGE | quit; a dialog is answered by its number");
			break;
	}
}

async Task Settle()
{
	// Returns only after three checks in a row, 150 ms apart, find the UI idle and no web engine
	// work pending. One busy check resets the count, so it waits at least 450 ms.
	for (var quiet = 0; quiet < 3;)
	{
		await Task.Delay(150);
		quiet = Essentials.Ui.IsIdle && WebEngine.Pending == 0 ? quiet + 1 : 0;
	}
}

/// <summary>The person at the console: answers dialogs and fills forms line by line.</summary>
sealed class ConsoleUser : IPhoneUser
{
	/// <summary>
	/// Holds the app's questions in order. The lock guards the queue, because Ask is called from
	/// the app's code while the console loop reads and answers.
	/// </summary>
	readonly Queue<(string Prompt, TaskCompletionSource<string> Answer)> questions = new();

	public bool Asking
	{
		get
		{
			lock (questions)
			{
				if (questions.Count > 0)
					Console.WriteLine(questions.Peek().Prompt);
				return questions.Count > 0;
			}
		}
	}

	public bool Answer(string line)
	{
		TaskCompletionSource<string> answer;
		lock (questions)
		{
			// With nothing waiting, false tells the loop the line is a command. The answer is set
			// only after the lock is released.
			if (questions.Count == 0)
				return false;
			answer = questions.Dequeue().Answer;
		}
		answer.SetResult(line);
		return true;
	}

	Task<string> Ask(string prompt)
	{
		// Continuations run asynchronously, so the app's code awaiting the answer does not run
		// inside SetResult on the console loop's thread.
		var answer = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
		lock (questions)
			questions.Enqueue((prompt, answer));
		return answer.Task;
	}

	public async Task<string> ChooseAsync(string title, string message, IReadOnlyList<string> buttons)
	{
		var list = string.Join("  ", buttons.Select((b, i) => $"[{i + 1}] {b}"));
		var line = await Ask($"== {title}\n   {message}\n   {list}   (number or text; empty to dismiss)");
		// A number in range picks that button; otherwise the trimmed text must match a button
		// exactly. With OK and Cancel, "2" gives Cancel, "OK" gives OK, and an empty line gives
		// null.
		return int.TryParse(line, out var n) && n >= 1 && n <= buttons.Count ? buttons[n - 1] : buttons.FirstOrDefault(b => b == line.Trim());
	}

	public async Task<IDictionary<string, string>> FillAsync(string title, IReadOnlyList<string> fields)
	{
		var values = new Dictionary<string, string>();
		foreach (var field in fields)
		{
			var value = await Ask($"== {title} (\"cancel\" to cancel)\n   {field}:");
			// Cancelling at any field returns null and drops the values already typed.
			if (value.Trim() == "cancel")
				return null;
			values[field] = value;
		}
		return values;
	}
}
