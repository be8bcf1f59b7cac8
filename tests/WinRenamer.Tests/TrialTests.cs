/*
 * Tests Program.CheckTrial's start-up decision against a registry key under the current user and a
 * temporary usage file. Both are removed before and after each test, so every test starts as a
 * first use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Common;
using Microsoft.Win32;
using Xunit;

namespace WinRenamer.Tests
{
	public class TrialTests : IDisposable
	{
		const string KeyName = @"Software\WinRenamerTests";
		string usageFile = Path.GetTempFileName();
		RegistryStorage storage = new RegistryStorage(KeyName);

		/// <summary>
		/// Cleans up first, in case an earlier run left the key or the usage file behind.
		/// </summary>
		public TrialTests() { Dispose(); }

		public void Dispose()
		{
			// The false argument stops the call from throwing when the key doesn't exist.
			Registry.CurrentUser.DeleteSubKeyTree(KeyName, false);
			File.Delete(usageFile);
		}

		bool Start(out string message)
		{
			return Program.CheckTrial(storage, new SharewareTrial(30, 5, usageFile), out message);
		}

		[Fact]
		public void FirstUsageWritesTheTrialKeyAndNagsOnCounts1_6_11()
		{
			List<int> nags = new List<int>();
			// Every start must open the program. A non-null message marks a start that shows the
			// trial notice.
			for (int count = 1; count <= 11; count++)
			{
				string message;
				Assert.True(Start(out message));
				if (message != null) nags.Add(count);
			}
			Assert.Equal(new[] { 1, 6, 11 }, nags);
			SharewareRegistration reg = storage.Read();
			Assert.False(storage.IsFirstUsage());
			// After the first use, the stored registration must be a trial key dated today.
			Assert.True(new SharewareTrial(30, 0, "").IsTrial(reg));
			Assert.Equal(DateTime.Today, reg.Date.Date);
		}

		[Fact]
		public void ExpiredTrialAndOtherRegistrationDoNotOpen()
		{
			SharewareRegistration trialKey = new SharewareTrial(30, 0, "").GenerateTrialKey();
			string message;
			// A trial key dated 30 days back must be refused with the expired message.
			storage.Write(new SharewareRegistration(trialKey.User, trialKey.Key, DateTime.Today.AddDays(-30)));
			Assert.False(Start(out message));
			Assert.Equal("The evaluation period has ended.", message);
			// A registration that isn't the trial key must not open the program either.
			storage.Write(new SharewareRegistration("Someone", "1234-5678"));
			Assert.False(Start(out message));
		}
	}
}
