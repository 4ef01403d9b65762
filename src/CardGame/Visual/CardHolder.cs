/*
 * Lays out its child cards with DOTween, either in a centred row or fanned on a circle. The layout
 * runs again whenever children are added or removed or the inspector values change. Update
 * compares each setting with a cached copy and only lays out again on a difference, and because it
 * runs in edit mode too, changes show in the editor. In circle mode, selectedCard, which
 * CardPointerSelector sets on hover, pushes that card out to radiusForSelected.
 */
using CardGame.Cards.World;
using DG.Tweening;
using UnityEngine;

namespace CardGame.Visual
{
    [ExecuteInEditMode]
    public class CardHolder : MonoBehaviour
    {
        [SerializeField] public CardTransformConfig config;
        [SerializeField] public int selectedCard = 3;
        public float radiusForSelected = 0.4f;
        public float radius = 0.3f;
        public float offsetAngle = 15;
        public Vector3 offset = Vector3.right;
        public Vector3 betweenCardsOffset = Vector3.up;
        public HolderType type = HolderType.Line;

        /// <summary>
        /// The cached copies start apart from the defaults, such as radius 0.3 against 0, so the
        /// first Update always lays out.
        /// </summary>
        private float lastRadius = 0;
        private float lastOffsetAngle = 0;
        private Vector3 lastLineOffset = Vector3.zero;
        private HolderType lastType = HolderType.Line;
        private Vector3 lastBetween = Vector3.zero;
        private int lastSelected = 0;
        private float lastRadiusForSelected = 0;
        private AudioSource source; 

        private void Start()
        {
            if (!TryGetComponent(out source))
                source = gameObject.AddComponent<AudioSource>();
            source.playOnAwake = false;
        }

        private void Update()
        {
            // Only the circle layout reacts to selection and spacing changes; the line layout
            // ignores selectedCard.
            if(type == HolderType.Circle)
            {
                if (lastBetween != betweenCardsOffset || lastSelected != selectedCard || lastRadiusForSelected != radiusForSelected)
                {
                    lastBetween = betweenCardsOffset;
                    lastSelected = selectedCard;
                    lastRadiusForSelected = radiusForSelected;
                    ChangeSelectedRadius();
                }
            }

            if (radius != lastRadius || lastOffsetAngle != offsetAngle || type != lastType || lastLineOffset != offset)
            {
                lastOffsetAngle = offsetAngle;
                lastRadius = radius;
                lastLineOffset = offset;
                lastType = type;
                switch (type)
                {
                    case HolderType.Line:
                        ChangeChild();
                        break;
                    default:
                        ChangeChildOnCircle();
                        break;
                }
            }
        }

        private void OnTransformChildrenChanged()
        {
            source.clip = config.clip;
            source.Play();
            switch (type)
            {
                case HolderType.Line:
                    ChangeChild();
                    break;
                default:
                    ChangeChildOnCircle();
                    break;
            }
        }

        private void ChangeBetweenPos()
        {
            int count = transform.childCount;
            // The peak is selectedCard when it is a valid index above 0, otherwise the first card,
            // and heights drop one step per card away from it. With 5 cards and selectedCard 2,
            // maxHeight is 2 and the heights are 0, 1, 2, 1, 0 times betweenCardsOffset.y.
            int middle = count > selectedCard && selectedCard > 0 ? selectedCard : 0;
            int maxHeight = Mathf.Max(count - middle - 1, middle);

            for (int i = 0; i < count; i++)
            {
                Transform child = transform.GetChild(i);
                float height = (-Mathf.Abs(middle - i) + maxHeight) * betweenCardsOffset.y;

                child.DOLocalMoveY(height, config.betweenDuration);
            }
        }

        private void ChangeSelectedRadius()
        {
            int count = transform.childCount;
            int middle = count - 1;

            for (int i = 0; i < count; i++)
            {
                Transform child = transform.GetChild(i);
                // With middle at count - 1, heightNumber works out to i, here and in
                // ChangeChildOnCircle, so each later card sits one betweenCardsOffset.y step
                // higher.
                int heightNumber = -Mathf.Abs(middle - i) + middle;
                // Keeps each card on its current direction from the centre and only changes its
                // distance. A selectedCard of -1 matches no index, so every card uses radius.
                Vector3 localPosition = new Vector3(child.localPosition.x, 0, child.localPosition.z);
                localPosition.Normalize();

                if(i == selectedCard)
                {
                    localPosition *= radiusForSelected;
                }
                else
                {
                    localPosition *= radius;
                }

                localPosition += Vector3.up * heightNumber * betweenCardsOffset.y;
                child.DOLocalMove(localPosition, config.betweenDuration);
            }
        }

        private void ChangeChildOnCircle()
        {
            int count = transform.childCount;
            float angle = offsetAngle * Mathf.Deg2Rad;
            // Starts half the spread to one side so the fan is centred. Three cards at 15 degrees
            // sit at -15, 0 and 15; four cards sit at -22.5, -7.5, 7.5 and 22.5.
            float offsetRotation = -(count % 2 == 0 ? angle * (count - 1) / 2f : angle * (count / 2));
            int middle = count - 1;
            Vector3 currendPos = Vector3.forward * radius;
            Vector3 position = Vector3.zero;

            for (int i = 0; i < count; i++)
            {
                Transform child = transform.GetChild(i);
                int heightNumber = -Mathf.Abs(middle - i) + middle;

                // Rotates the point radius ahead along z about the vertical axis by
                // offsetRotation.
                position.x = currendPos.x * Mathf.Cos(offsetRotation) - currendPos.z * Mathf.Sin(offsetRotation);
                position.y = 0;
                position.z = currendPos.x * Mathf.Sin(offsetRotation) + currendPos.z * Mathf.Cos(offsetRotation);
                // The rotation is taken before the height is added, so each card faces up with its
                // top toward its flat radial direction.
                Quaternion quaternion = Quaternion.LookRotation(Vector3.up, position);

                position.y = heightNumber * betweenCardsOffset.y;

                offsetRotation += angle;

                // DOKill stops tweens still running on the card so the new ones don't compete with
                // them.
                child.DOKill();
                child.DOLocalMove(position, config.collectDuration);
                child.DOLocalRotateQuaternion(quaternion, config.collectDuration);
            }
        }

        private void ChangeChild()
        {
            int count = transform.childCount;
            Vector3[] movePositions = new Vector3[count];
            Vector3 startPosition = Vector3.zero;

            if (count % 2 == 0)
            {
                // Centres the row on the holder. Four cards with offset 1 land at -1.5, -0.5, 0.5
                // and 1.5; three cards land at -1, 0 and 1.
                startPosition -= offset * (count - 1) / 2f;
            }
            else
            {
                startPosition -= offset * (count / 2);
            }

            for (int i = 0; i < count; i++)
            {
                movePositions[i] = startPosition + offset * i;
            }

            for (int i = 0; i < count; i++)
            {
                Transform child = transform.GetChild(i);

                child.DOKill();
                child.DOLocalMove(movePositions[i], config.collectDuration);
                // This is a world-rotation tween, so cards end up aligned with the holder itself.
                child.DORotateQuaternion(transform.rotation, config.collectDuration);
            }
        }
    }
}
