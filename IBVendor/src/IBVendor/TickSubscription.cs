/*
 * Tracks one ticker id, its contract and the service codes subscribed under it. TryAddService and
 * RemoveService keep the list free of duplicates and return whether they changed it, so a caller
 * can tell a first subscription or last removal from a repeat. Services hands out an array copy,
 * so callers can't alter the list through it. Id, TickerId, Contain and IsSubscribed are pairs of
 * aliases over the same data.
 */
using System;
using System.Collections.Generic;

namespace IBVendor
{
    class TickSubscription
    {
        private int tickId;
        private TWSLib.IContract contract;
        private List<int> services;

        internal int Id
        {
            get { return tickId; }
        }

        internal int TickerId
        {
            get { return Id; }
        }

        internal TWSLib.IContract Contract
        {
            get { return contract; }
        }

        public int[] Services 
        {
            // ToArray builds a new array on each read.
            get { return services.ToArray(); }
        }

        internal int[] ServicesList
        {
            get { return Services; }
        }

        internal TickSubscription(int tickId, TWSLib.IContract contract)
        {
            this.tickId = tickId;
            this.contract = contract;
            this.services = new List<int>();
        }

        internal TickSubscription(int tickId, TWSLib.IContract contract, int service)
            : this(tickId, contract)
        {
            // No duplicate check is needed because the list is empty here.
            services.Add(service);
        }

        internal bool Contain(int service)
        {
            return services.Contains(service);
        }

        internal bool IsSubscribed(int service)
        {
            return Contain(service);
        }

        internal bool TryAddService(int service)
        {
            if (services.Contains(service))
                return false;
            else
            {
                services.Add(service);
                return true;
            }
        }

        internal bool RemoveService(int service)
        {
            // Returns false and leaves the list unchanged when the service isn't present.
            if (!services.Contains(service))
                return false;
            else
            {
                services.Remove(service);
                return true;
            }
        }
    }
}
