/*
 * Carries the item whose advised value just changed and the topic it belongs to, so a Data handler
 * can read the new bytes and tell where they came from.
 */
namespace BravoRo.ExcelDDE
{
	using System;

	public class AdviseEventArgs : EventArgs
	{
		private ItemDescriptor itemDescriptor;
		private TopicDescriptor topicDescriptor;

        public ItemDescriptor ItemDescriptor
		{
			get { return this.itemDescriptor; }
		}
		
        public TopicDescriptor TopicDescriptor
		{
			get { return this.topicDescriptor; }
		}

		public AdviseEventArgs(ItemDescriptor itemDescriptor, TopicDescriptor topicDescriptor)
		{
			this.itemDescriptor = itemDescriptor;
			this.topicDescriptor = topicDescriptor;
		}
	}
}
