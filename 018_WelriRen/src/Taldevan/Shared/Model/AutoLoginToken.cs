/*
 * Pairs a user id with a creation value held as text.
 */
using System;

namespace Taldevan.Shared.Model
{
	public class AutoLoginToken
	{
		public Guid UserId { get; set; }

		public string Created { get; set; }
	}
}
