using System.Collections.Generic;

namespace Refill
{
    // Values one part of the gas station hands on to another (the fuel machine's price to the check-out).
    public static class BufferManager
    {
        public enum Vars
        {
            FuelCost
        }

        private static Dictionary<Vars, int> vars = new Dictionary<Vars, int>();

        public static void SetVar(Vars name, int value)
        {
            vars[name] = value;
        }

        public static int GetVar(Vars name)
        {
            int value;
            vars.TryGetValue(name, out value);
            return value;
        }
    }
}
