/*
 * Exception for invalid command-line arguments. Each constructor also calls a failing
 * Debug.Assert, so debug builds raise the assertion as soon as the exception is created, while
 * builds without DEBUG drop those calls.
 */
using System;
using System.Runtime.Serialization;
using System.Diagnostics;

namespace ApplicationSuiteLibrary {
    public class InvalidCommandLineArgument: Exception {
        public InvalidCommandLineArgument() {
            System.Diagnostics.Debug.Assert(false, "Invalid Command Line Argument");
        }
    
        public InvalidCommandLineArgument(string note): base(note) {
            System.Diagnostics.Debug.Assert(false, "Invalid Command Line Argument", note);
        }
    
        public InvalidCommandLineArgument(string note, Exception innerException): base(note, innerException) {
            System.Diagnostics.Debug.Assert(false, "Invalid Command Line Argument", note);
        }
    
        /// <summary>
        /// The assertion also fires when an instance is rebuilt from serialized data.
        /// </summary>
        protected InvalidCommandLineArgument(SerializationInfo info, StreamingContext context): base(info, context) {
            System.Diagnostics.Debug.Assert(false, "Invalid Command Line Argument");
        }
    }
}
