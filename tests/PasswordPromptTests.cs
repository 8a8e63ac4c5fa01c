/*
 * Runs the module's entry point on one STA thread and drives its forms from the test thread,
 * finding them through Application.OpenForms and changing them through Invoke. StandIns supplies a
 * local HTTP server and a reader of AgentServicePipe. Each test checks the exit code and what
 * reached the service.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using TelriLix.Agent.Library.Communication;
using TelriLix.Agent.Library.Communication.Helpers;
using TelriLix.Agent.Library.SystemFunction;
using Xunit;

namespace ApplicationUninstallModule.Tests
{
	public class PasswordPromptTests
	{
		// Mono runs Application.Run again only on the thread that ran it before
		private static readonly BlockingCollection<TaskCompletionSource<int>> starts = new BlockingCollection<TaskCompletionSource<int>>();

		/// <summary>
		/// One background STA thread, as Windows Forms needs, runs Main once for every exit-code
		/// source added to starts and sets its result, so runs go one after another.
		/// </summary>
		static PasswordPromptTests()
		{
			var thread = new Thread(() =>
			{
				foreach (var exitCode in starts.GetConsumingEnumerable())
				{
					// Invoke passes no arguments, matching the parameterless Main.
					exitCode.SetResult((int) typeof(PasswordPrompt).Assembly.EntryPoint.Invoke(null, null));
				}
			}) { IsBackground = true };
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
		}

		[Fact]
		public void WithoutServerTheMessageShowsAndTheModuleExitsWith1()
		{
			var exitCode = StartModule();
			WaitFor<PasswordPrompt>(form => form.Controls["PctLoading"].Visible);
			// With no server started, the settings request fails and the module shows this text.
			Assert.Equal("You cannot delete the application because there is no access to the server!", CloseMessage());
			Assert.Equal(1, exitCode.Result);
		}

		[Fact]
		public void WithoutPasswordRequiredTheServiceIsUnprotected()
		{
			Assert.Contains("UnProtect", RunModule(false, 0, () => { }).Result);
		}

		[Fact]
		public void EmptyAndWrongPasswordsGiveTheFieldBackThenTheRightOneUnprotects()
		{
			Assert.Contains("UnProtect", RunModule(true, 0, () =>
			{
				Assert.Equal("Password field cannot be empty!", EnterPassword(""));
				Assert.Equal("Wrong password entered!", EnterPassword("wrong"));
				// No message follows the right password; RunModule then checks for exit code 0.
				EnterPassword("secret", false);
			}).Result);
		}

		[Fact]
		public void AfterTwoWrongPasswordsTheModuleClosesWithoutUnprotecting()
		{
			var serviceMessage = RunModule(true, 1, () =>
			{
				EnterPassword("wrong");
				EnterPassword("wrong");
				EnterPassword("secret", false);
			});
			// The module sent nothing, so the receiver is still waiting and gets this as its first
			// message, which shows that no UnProtect was sent.
			Singleton<CommunicationHelper>.Instance.Send("nothing before this", "AgentServicePipe");
			Assert.Equal("nothing before this", serviceMessage.Result);
		}

		// Returns the first message to the service
		private static Task<string> RunModule(bool requirePassword, int expectedExitCode, Action user)
		{
			// The pipe reader starts first so that it is listening when the module sends.
			var serviceMessage = Task.Run(() => StandIns.ReceiveServiceMessage());
			// Disposing the listener ends the server thread before the next test starts its own.
			using (StandIns.StartServer(Statics.ServerUrl, Statics.AgentSettingGuid, requirePassword, "secret"))
			{
				var exitCode = StartModule();
				user();
				Assert.Equal(expectedExitCode, exitCode.Result);
			}
			return serviceMessage;
		}

		private static Task<int> StartModule()
		{
			// Continuations run off the STA thread, which must go back to take the next start.
			var exitCode = new TaskCompletionSource<int>(TaskCreationOptions.RunContinuationsAsynchronously);
			starts.Add(exitCode);
			return exitCode.Task;
		}

		private static string EnterPassword(string password, bool awaitMessage = true)
		{
			var prompt = WaitFor<PasswordPrompt>(form => form.Controls["TxtPassword"].Visible);
			// Controls are changed only on the form's own thread.
			prompt.Invoke((MethodInvoker) delegate
			{
				prompt.Controls["TxtPassword"].Text = password;
				((Button) prompt.Controls["BtnOk"]).PerformClick();
			});
			return awaitMessage ? CloseMessage() : null;
		}

		private static string CloseMessage()
		{
			var message = WaitFor<MessageForm>(form => form.Visible);
			return (string) message.Invoke((Func<string>) delegate
			{
				// Both forms must share the module's UI thread.
				Assert.False(WaitFor<PasswordPrompt>(form => true).InvokeRequired);
				message.Close();
				return message.Controls["LblMessage"].Text;
			});
		}

		private static T WaitFor<T>(Func<T, bool> ready) where T : Form
		{
			// 100 tries, 100 ms apart, give about 10 s before a TimeoutException naming the form
			// type.
			for (var i = 0; i < 100; i++)
			{
				var form = Application.OpenForms.OfType<T>().FirstOrDefault(ready);
				if (form != null)
				{
					return form;
				}
				Thread.Sleep(100);
			}
			throw new TimeoutException(typeof(T).Name);
		}
	}
}
