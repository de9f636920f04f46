using System;
using System.Text;
using System.Collections; 

namespace com.bravoro.zendetro.email.smtp
{
	/// <summary>
	/// Represents an smtp command with its parameters.
	///</summary>
	public	class SmtpCommand 
	{
		#region members

		private String commandName;
		private ArrayList parameters;
		#endregion

		#region ctors
		/// <summary>
		/// Parameters stay null until set, and ToString and callers must allow for that.
		/// </summary>
		public SmtpCommand(String command) 
		{
			this.commandName = command;
		}
		#endregion

		#region public members
		/// <summary>
		/// Get the command itsef.
		/// </summary>
		public String Command
		{
			get
			{
				return commandName;
			}
			
		}
		/// <summary>
		/// Get/Set the command parameters
		/// </summary>
		public ArrayList Parameters
		{
			get
			{
				return parameters;
			}
			set
			{
				parameters = value;
			}
			
		}

		/// <summary>
		/// Returns the command and all command parameters as string.
		/// </summary>
		public override string ToString()
		{
			// Parameters are joined with single spaces after the command name, so the output
			// matches the split done in CreateCommand.
			StringBuilder s = new StringBuilder();
			s.Append(commandName);
			if (parameters != null)
			{
				for (int i = 0; i < parameters.Count; i++)
				{
					s.Append(" ");
					s.Append(parameters[i]);
				}
			}
			return s.ToString();
		}

		#endregion

		#region internal members
		/// <summary>
		/// Used internally - tokenize a command string.
		/// </summary>
		/// <param name="corbaParameters">command as received from the client.</param>
		/// <returns>a SmtpCommand instance.</returns>
		internal static SmtpCommand CreateCommand(String corbaParameters) 
		{
			// Splits on every single space, so repeated spaces produce empty parameters; with no
			// spaces the whole string becomes the command and Parameters stays null.
			String[] tmp = corbaParameters.Split(' ');
			SmtpCommand sCommand = new SmtpCommand(tmp[0]);
			if (tmp.Length > 1) 
			{
				ArrayList list = new ArrayList(tmp.Length-1);
				for (int i = 1; i < tmp.Length; i++) 
				{
					list.Add(tmp[i]);
				}
				sCommand.Parameters = list;
			}
			return sCommand;
		}
		#endregion
	}
}
