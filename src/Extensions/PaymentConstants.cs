/*
 * String constants for payment outcomes, payment kinds and repayment pass/fail states; each value
 * is the member's own name.
 */
namespace DorleTor.Payment.Extensions
{
    public static class PaymentStatus
    {

        public const string RepaymentSuccess = "RepaymentSuccess";
        public const string RepaymentFailed = "RepaymentFailed";
        /// <summary>
        /// Liquidation values are spelled as they stand, and anything matching on them must use
        /// this exact text.
        /// </summary>
        public const string LiquidaitonSuccess = "LiquidaitonSuccess";
        public const string LiquidaitonFailed = "LiquidaitonFailed";
    }

    public static class PaymentType
    {
        public const string Repayment = "Repayment";
        public const string Liquidation = "Liquidation";
    }

    public static class RepaymentState
    {
        public const string PASS = "PASS";
        public const string FAILED = "FAILED";
    }
}
