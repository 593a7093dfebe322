using WelriRen.Model;
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;

namespace WelriRen.Model
{
	/// <summary>
	/// The out modifier makes T covariant, so an attribute exposing a string can be read as
	/// IEspCustomAttribute&lt;object&gt;.
	/// </summary>
	public interface IEspCustomAttribute<out T>
	{
		/// <summary>
		/// Exposes the object provided to the constructor of the attribute
		/// </summary>
		T Value { get; }
	}
}
