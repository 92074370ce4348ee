/*
 * Event arguments carrying an object and a point fixed at construction, plus a Cancel flag any
 * receiver may set.
 */
using System;

class spr᷋ : System.EventArgs
{
	public bool Cancel
	{
		get
		{
			return this.cancel;
		}
		set
		{
			this.cancel = value;
		}
	}
	public ak Point
	{
		get
		{
			return this.point;
		}
	}
	public object Arg
	{
		get
		{
			return this.arg;
		}
	}
	internal spr᷋(object arg, ak point)
	{
		this.arg = arg;
		this.point = point;
	}
	private ak point;
	private object arg;
	private bool cancel;
}
