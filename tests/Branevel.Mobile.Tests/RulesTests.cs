/*
 * Unit tests for validation and commands that need no phone. ValidatableObject collects the
 * message of each failing rule and shows errors only once a value has been set. AsyncCommand
 * refuses a second run while one is in progress and becomes available again after a failure.
 */
using Branevel.Mobile.Validations;
using Branevel.Mobile.ViewModels.Base;
using Xunit;

namespace Branevel.Mobile.Tests;

public class ValidatableObjectTests
{
	/// <summary>
	/// Builds a boolean field with one IsValueTrueRule per message, in the order given.
	/// </summary>
	private static ValidatableObject<bool> Terms(params string[] messages)
	{
		var terms = new ValidatableObject<bool>();
		foreach (var message in messages)
			terms.Validations.Add(new IsValueTrueRule<bool> { ValidationMessage = message });
		return terms;
	}

	[Fact]
	public void Errors_show_only_once_the_value_was_touched()
	{
		var terms = Terms("CGU required");

		// A fresh field fails and has its errors, but CanShowErrors stays false because no value
		// has been set.
		Assert.False(terms.Validate());
		Assert.Equal(new[] { "CGU required" }, terms.Errors);
		Assert.False(terms.CanShowErrors);

		// Setting the value, even to the same false, marks the field as touched.
		terms.Value = false;
		Assert.False(terms.Validate());
		Assert.True(terms.CanShowErrors);

		terms.Value = true;
		Assert.True(terms.Validate());
		Assert.Empty(terms.Errors);
		Assert.False(terms.CanShowErrors);
	}

	[Fact]
	public void Every_failing_rule_gives_its_message_in_order()
	{
		// Both rules fail on false, and their messages come back in the order the rules were
		// added.
		var terms = Terms("first", "second");
		terms.Value = false;

		terms.Validate();

		Assert.Equal(new[] { "first", "second" }, terms.Errors);
	}
}

public class AsyncCommandTests
{
	[Fact]
	public async Task A_second_run_does_not_start_while_the_first_is_running()
	{
		var release = new TaskCompletionSource();
		var runs = 0;
		var command = new AsyncCommand(async () =>
		{
			runs++;
			await release.Task;
		});

		// Not awaited, so the first run stays in progress until release completes.
		var first = command.ExecuteAsync(null);
		Assert.False(command.CanExecute(null));
		// This second call returns without running the body, which keeps runs at 1.
		await command.ExecuteAsync(null);
		release.SetResult();
		await first;

		Assert.Equal(1, runs);
		Assert.True(command.CanExecute(null));
	}

	[Fact]
	public async Task A_run_that_throws_leaves_the_command_available()
	{
		// The delegate throws synchronously, and afterwards the command must still be executable.
		var command = new AsyncCommand(() => throw new InvalidOperationException("boom"), () => true);

		await Assert.ThrowsAsync<InvalidOperationException>(() => command.ExecuteAsync(null));

		Assert.True(command.CanExecute(null));
	}

	[Fact]
	public void CanExecute_follows_the_given_condition()
	{
		var enabled = false;
		var command = new AsyncCommand(() => Task.CompletedTask, () => enabled);

		Assert.False(command.CanExecute(null));
		enabled = true;
		Assert.True(command.CanExecute(null));
	}
}
