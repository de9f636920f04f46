/*
 * Keeps SMTP command objects in a hashtable keyed by the lower-cased command name, seeded with
 * eight standard commands on construction. Add, Contains and the indexer all pass names through
 * Key, so every lookup ignores case.
 */
namespace com.bravoro.zendetro.email.smtp
{
	public class SupportedCommands
	{
		private System.Collections.Hashtable _commands;

		public SupportedCommands()
		{
			AddDefaultSmtpCommands();
		}

		private void AddDefaultSmtpCommands()
		{
			// This guard runs the seeding only when the table does not exist yet.
			if(_commands != null)
			{
				return;
			}

			_commands = new System.Collections.Hashtable();
			_commands.Add("helo", new SmtpCommand( "HELO"));
			_commands.Add("mail",new SmtpCommand("MAIL"));
			_commands.Add("rcpt", new SmtpCommand("RCPT"));
			_commands.Add("data", new SmtpCommand("DATA"));
			_commands.Add("rset", new SmtpCommand("RSET"));
			_commands.Add("noop", new SmtpCommand("NOOP"));
			_commands.Add("quit", new SmtpCommand("QUIT"));
			_commands.Add("ehlo", new SmtpCommand("EHLO"));
		}
		static string Key(string commandName)
		{
			return commandName.ToLower(new System.Globalization.CultureInfo("en-US"));
		}

		/// <summary>
		/// Keeps the first entry for a name: adding another HELO command leaves the seeded one in
		/// place. The indexer setter is what replaces an entry.
		/// </summary>
		public void Add(SmtpCommand command)
		{
			string lower_case_command_name = Key(command.Command);
			if (!_commands.Contains(lower_case_command_name) )
			{
				_commands.Add(lower_case_command_name,command);
			}
		}

		public bool Contains(string commandName)
		{
			return _commands.Contains(Key(commandName));
		}

		/// <summary>
		/// The indexer lower-cases its key, so "HELO" finds the entry that
		/// Contains("HELO") reports as present.
		/// </summary>
		public SmtpCommand this[string commandName] 
		{ 
			get
			{
				// A name that is not present yields null rather than an exception.
				return (SmtpCommand)_commands[Key(commandName)];
			}
			set
			{
				_commands[Key(commandName)] = value;
			}
		}

		/// <summary>
		/// Lists one command per line in the hashtable's enumeration order, which is not the order
		/// in which they were added.
		/// </summary>
		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			foreach( SmtpCommand cmd in _commands.Values)
			{
				sb.Append(cmd.ToString());
				sb.Append("\r\n");
			}
			return sb.ToString();
		}
	}
}
