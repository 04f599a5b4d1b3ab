namespace ApplicationSuiteLibrary
{
	// The fields of the flag byte of a data concentrator (DC) message: 0x80 direction,
	// 0x40 solicitation, 0x20 standard, 0x10 length size.
	public enum MessageDirection { DC_To_Client = 0, Client_To_DC = 1 };

	public enum MessageSolication { Solicited = 0, Unsolicited = 1 };

	public enum DC_Standard { PRIME = 0, G3 = 1 };

	public enum LengthFlag { Short = 0, Long = 1 };
}
