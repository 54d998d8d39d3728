/*
 * Holds a price and an initial margin, both fixed by the constructor.
 */
namespace TA.Script
{
    public class CurrentPrice
    {
        public double Price { get; private set; }

        public double InitialMargin { get; private set; }

        public CurrentPrice(double price, double initialMargin)
        {
            Price = price;
            InitialMargin = initialMargin;
        }
    }
}
