// Stands in for the Advanced Inspector editor asset's [Inspect] attribute (marks members shown in
// the editor's inspector; it does nothing at run time).
using System;

namespace AdvancedInspector
{
    public class InspectAttribute : Attribute
    {
    }
}
