// Stand-in for the Spine runtime 3.5 (Esoteric Software), namespace Spine: the skeleton's slots, attachments,
// skin and facing. The art is missing, so slots, attachments and skins are kept as names: a slot is added when
// SetAttachment first names it.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class SlotData
    {
        public string name;

        internal SlotData(string name)
        {
            this.name = name;
        }
    }

    public class Slot
    {
        private readonly SlotData data;

        internal Slot(SlotData data)
        {
            this.data = data;
            Color = Color.white;
        }

        public SlotData Data
        {
            get { return data; }
        }

        // The attachment's name, null when the slot shows nothing.
        public string Attachment { get; internal set; }

        public Color Color { get; internal set; }
    }

    public class Skeleton
    {
        private readonly List<Slot> slots = new List<Slot>();

        public List<Slot> Slots
        {
            get { return slots; }
        }

        public bool FlipX { get; set; }

        // The skin's name, null until SetSkin.
        public string Skin { get; private set; }

        public void SetSkin(string skinName)
        {
            Skin = skinName;
        }

        public Slot FindSlot(string slotName)
        {
            return slots.Find(slot => slot.Data.name == slotName);
        }

        public void SetAttachment(string slotName, string attachmentName)
        {
            AddSlot(slotName).Attachment = attachmentName;
        }

        internal Slot AddSlot(string slotName)
        {
            Slot slot = FindSlot(slotName);
            if (slot == null)
            {
                slot = new Slot(new SlotData(slotName));
                slots.Add(slot);
            }
            return slot;
        }
    }
}
