// Stand-in for nsoftware.InQB's credit card details of a customer (see QBComponent.cs).
namespace nsoftware.InQB
{
    public class CreditCard
    {
        public int ExpMonth { get; set; }
    }
}
