/*
 * Parses the process command line once, in a static constructor, into a lowercase-keyed dictionary
 * that every instance shares, then fills gaps from an optional file named by the config argument.
 * Each "key=value" argument stores its value, an argument with no '=' or more than one is stored
 * as "set", and the first argument maps to an empty value. Instances only read from or add to that
 * shared dictionary.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace ApplicationSuiteLibrary
{
	public class CommandLineArguments
	{
		private static Dictionary<string,string> _ArgumentDictionary = null;
		public Dictionary<string,string> ArgumentDictionary { get { return _ArgumentDictionary; } }

		static CommandLineArguments()
		{
			string[] args = System.Environment.GetCommandLineArgs();
			_ArgumentDictionary = new Dictionary<string, string>(args.Length);
			for(int i = 0; i < args.Length; i++)
			{
				string commandLine = args[i];
				string[] commands = commandLine.Split('=');
				if (i == 0)
				{
					_ArgumentDictionary[commands[0].ToLower()] = "";
				}
				else
				{
					if (commands.Length != 2 && i > 0)
					{
						_ArgumentDictionary[commands[0].ToLower()] = "set";
					}
					else
					{
						_ArgumentDictionary[commands[0].ToLower()] = commands[1];
					}
				}
			}

			if (_ArgumentDictionary.ContainsKey("config"))
			{
				string config = _ArgumentDictionary["config"];
				if (File.Exists(config))
				{
					StreamReader sr = new StreamReader(config);
					string line;
					while ((line = sr.ReadLine()) != null)
					{
						line = line.Trim();
						// Config lines are split on '=' or spaces, and a key already present is
						// skipped, so command-line values win over the file.
						string[] commands = line.Split(new char[] { '=', ' ' }, StringSplitOptions.RemoveEmptyEntries);
						if (commands.Length > 0 && !_ArgumentDictionary.ContainsKey(commands[0].ToLower()))
						{
							if (commands.Length != 2)
							{
								_ArgumentDictionary[commands[0].ToLower()] = "set";
							}
							else
							{
								_ArgumentDictionary[commands[0].ToLower()] = commands[1];
							}
						}
					}
				}
			}
		}

		public CommandLineArguments() 
		{
		}
		
		/// <summary>
		/// Writes into the shared static dictionary, so these arguments override earlier ones for
		/// every instance.
		/// </summary>
		public CommandLineArguments(string[] args)
		{
			foreach (string commandLine in args)
			{
				string[] commands = commandLine.Split('=');
				if (commands.Length != 2)
				{
					_ArgumentDictionary[commands[0].ToLower()] = "set";
				}
				else
				{
					_ArgumentDictionary[commands[0].ToLower()] = commands[1];
				}
			}
		}

		override public string ToString()
		{
			StringBuilder retval = new StringBuilder();
			if (_ArgumentDictionary.Count > 0)
			{
				retval.AppendFormat("Command Line Arguments:\r\n");
				foreach (KeyValuePair<string,string> kvp in _ArgumentDictionary)
				{
					var key = kvp.Key;
					var val = kvp.Value;
					if (val == null || val.Length == 0)
					{
						retval.AppendFormat("\t{0}\r\n", key);
					}
					else
					{
						retval.AppendFormat("\t{0} = {1}\r\n", key, val);
					}
				}
			}

			return retval.ToString();
		}

		public string this[string index]
		{
			get 
			{
				string retval = "";
                // TryGetValue sets retval to null when the key is missing, so absent arguments
                // read as null.
                _ArgumentDictionary.TryGetValue(index.ToLower(), out retval); 
				return retval;
			}
			set 
			{
				_ArgumentDictionary[index.ToLower()] = value;
			}
		}

		public int GetInt(string index, int defaultValue)
		{
			string val = "";
			int retval = defaultValue;
			if (_ArgumentDictionary.TryGetValue(index.ToLower(), out val))
			{
				// TryParse leaves 0 on failure, so the default is restored: "port=abc" gives
				// defaultValue, while "port=80" gives 80.
				if (!int.TryParse(val, out retval))
				{
					retval = defaultValue;
				}
			}
			return retval;
		}

		public string GetString(string index, string defaultValue)
		{
			string val = "";
			string retval = defaultValue;
			if (_ArgumentDictionary.TryGetValue(index.ToLower(), out val))
			{
				retval = val;
			}
			return retval;
		}

		public bool Exists(string value)
		{
			// Looks up the key as given, without lowercasing, so only lowercase names match stored
			// keys.
			return _ArgumentDictionary.ContainsKey(value);
		}
	}
}
