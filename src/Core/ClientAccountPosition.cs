/*
 * Holds one account's position figures for an object together with a quote, and derives
 * AccountPositionRur by multiplying AccountPosition by the QuoteRur given at construction.
 */
namespace Core
{
    public class ClientAccountPosition
    {
        public ClientAccountPosition(double quoteRur)
        {
            this.QuoteRur = quoteRur;
        }
        
        public double QuoteRur;
        
        public int IdObject;
        
        public int IdAccount;
        public double AccountPosition;
        public double AccountNalPos;
        public double AccountTodayPos;

        public double AccountPositionRur { get { return AccountPosition * QuoteRur; } }
    }
}
