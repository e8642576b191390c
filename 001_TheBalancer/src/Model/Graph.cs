/*
 * Plain point, with no table mapping, that pairs a date with one decimal value.
 */
using System;

namespace TheBalancer.Model
{
    public class Graph
    {
        public DateTime                       LogDate                  { get; set; }
        public decimal                        Val                      { get; set; }
    }
}
