/*
 * Plain value type grouping a name string with eight byte fields and no methods.
 */
using System;

namespace hmitype
{
	public struct encodetype
	{
	    public String encodename;
		public byte codeh_star;
		public byte codeh_end;
		public byte codel_star;
		public byte codel_end;
		public byte jiaozhunh;
		public byte jiaozhunl;
		public byte codelT0; //问号所在的边码
		public byte codelV0; //0对应的边码   
	}
}
