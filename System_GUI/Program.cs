using System;
using System.Reflection;
using System.Windows.Forms;
using ApplicationSuiteLibrary;

namespace System_GUI
{
    static class Program
    {
        /// <summary>
        /// The program's start: registers the messages, then runs the main window.
        /// </summary>
        [STAThread]
        static void Main()
        {
            RegisterMessages();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Basic());
        }

        /// <summary>
        /// Registers every message factory of the program with MessageFactory.Instance, and every
        /// message class that carries a message attribute in its dictionary (the list the message
        /// editor offers). Nothing else registers them, so no frame decodes before this runs.
        /// </summary>
        public static void RegisterMessages()
        {
            foreach (Type type in Assembly.GetExecutingAssembly().GetTypes())
            {
                if (type.IsAbstract || type.IsGenericTypeDefinition || type.GetConstructor(Type.EmptyTypes) == null)
                {
                    continue;
                }
                if (typeof(iMessageFactory).IsAssignableFrom(type))
                {
                    MessageFactory.Instance.RegisterMessageFactory(type);
                }
                if (typeof(iBaseMessage).IsAssignableFrom(type))
                {
                    MessageFactory.Instance.RegisterMessageDictionary(type);
                }
            }
        }
    }
}
