// Stand-in for the Spine runtime's Skeleton, Slot, SlotData and ExposedList: named slots with colours, skin and attachments; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Spine
{
    public class ExposedList<T> : IEnumerable<T>
    {
        private readonly List<T> _items;

        internal ExposedList(IEnumerable<T> items)
        {
            _items = new List<T>(items);
        }

        public ExposedList<T> FindAll(Predicate<T> match) => new ExposedList<T>(_items.FindAll(match));

        public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Attachment
    {
        internal Attachment(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class Skin
    {
        internal Skin(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class SlotData
    {
        internal SlotData(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class Slot
    {
        internal Slot(SlotData data)
        {
            Data = data;
        }

        public SlotData Data { get; }

        public float R { get; set; } = 1f;

        public float G { get; set; } = 1f;

        public float B { get; set; } = 1f;

        public float A { get; set; } = 1f;

        /// <summary>The attachment shown in this slot; null shows the setup pose's.</summary>
        public Attachment Attachment { get; internal set; }
    }

    public class Skeleton
    {
        public ExposedList<Slot> slots;

        internal Skeleton(IEnumerable<string> slotNames)
        {
            slots = new ExposedList<Slot>(slotNames.Select(name => new Slot(new SlotData(name))));
        }

        public Skin Skin { get; private set; }

        /// <summary>The slot of that name, or null.</summary>
        public Slot FindSlot(string slotName) => slots.FirstOrDefault(slot => slot.Data.Name == slotName);

        public void SetSkin(string skinName) => Skin = new Skin(skinName);

        /// <summary>Puts every slot back to its setup colour and attachment.</summary>
        public void SetToSetupPose()
        {
            foreach (var slot in slots)
            {
                slot.R = slot.G = slot.B = slot.A = 1f;
                slot.Attachment = null;
            }
        }

        public void SetAttachment(string slotName, string attachmentName)
        {
            var slot = FindSlot(slotName) ?? throw new ArgumentException("Slot not found: " + slotName, nameof(slotName));
            slot.Attachment = attachmentName == null ? null : new Attachment(attachmentName);
        }
    }
}
