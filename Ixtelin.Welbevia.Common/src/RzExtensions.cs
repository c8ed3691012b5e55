/*
 * Joins only an element's direct text nodes, so <a>x<b>y</b>z</a> gives "xz". Text inside child
 * elements is left out.
 */
using System.Linq;
using System.Management;
using System.Net.Http;
using System.Security.Principal;
using System.Text;
using System.Windows;
using System.Xml.Linq;

namespace Ixtelin.Welbevia.Common
{
	public static class RzExtensions
	{
		public static string ShallowValue(this XElement xe)
		{
			return xe.Nodes().OfType<XText>().Aggregate(new StringBuilder(), (StringBuilder s, XText c) => s.Append(c.Value), (StringBuilder s) => s.ToString());
		}
	}
}
