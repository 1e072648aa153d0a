/// <summary>
/// Carries ten public string fields with no behavior; callers read and write each value directly.
/// </summary>
public class JsonData 
{
		public string  hack ;
		public string  unique_id ;
		public string  code ;
		public string  type ;
		public string  model ;
		public string  stage ;
		public string  score ;
		public string  rate ;
		public string  name ;
		public string  promotion ;
}
