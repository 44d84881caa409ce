// Stand-in for the app store's purchase call. It answers unpaid; only the tests' own call (they see
// its internals) can make it answer paid.
using System;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("tests")]

namespace Billing
{
    public static class AppStore
    {
        internal static bool answersPaid;

        public static void Purchase(string productId, Action<bool> onAnswer) => onAnswer(answersPaid);
    }
}
