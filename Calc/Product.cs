/*
 * Serves a fixed catalogue of seven Nozzle entries: GetAll builds the list, and Get and GetAllIDs
 * each rebuild it and query it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Calc
{
    public static class Product
    {
        public static Nozzle Get(string ID)
        {
            // Single throws if no entry matches; the match is exact and case-sensitive, so "#3" is
            // found but "3" is not.
            return GetAll().Single(x => x.ID == ID);
        }

        public static List<Nozzle> GetAll()
        {
            // A fresh list is built on every call, so a caller may change it without affecting
            // later calls.
            return new List<Nozzle>
            {
                new Nozzle("#0", 2.0, 3.5,  7.3,  13),
                new Nozzle("#1", 3.0, 4.5,  11,   17),
                new Nozzle("#2", 4.0, 7.5,  15,   28),
                new Nozzle("#3", 6.0, 9.0,  23,   34),
                new Nozzle("#4", 7.5, 12,   28,   45),
                new Nozzle("#5", 12,  21,   45,   79),
                new Nozzle("#6", 15,  24,   57,   91)
            };
        }

        public static List<string> GetAllIDs()
        {
            return GetAll().Select(x => x.ID).ToList();
        }
    }
}
