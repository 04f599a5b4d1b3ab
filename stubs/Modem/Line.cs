/*
 * Stand-in PLC modem (not part of the program): the power line that the modems of one run share.
 * A modem puts something on it with Transmit (for instance the data of a data transfer request);
 * every other modem gets it through its [FromLine] handler for that type, under Modem.Sync.
 */
using System.Collections.Generic;

namespace PLC_Modem
{
    public class Line
    {
        public readonly List<Modem> Modems = new List<Modem>();

        public void Transmit(Modem sender, object frame)
        {
            foreach (Modem modem in Modems)
            {
                if (modem != sender)
                {
                    modem.Receive(sender, frame);
                }
            }
        }
    }
}
