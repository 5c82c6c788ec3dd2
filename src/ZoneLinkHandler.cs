/*
 * Runs zone-link mode as a component. An open signal names an assignment type, and that type's
 * strategy is started once the input layer is pushed and the sprite layers, characters, blinkers,
 * light overlay and flags are hidden. While the mode is open, Update drives the strategy each
 * frame. The close signal ends it, restores the world and pops the input layer. Strategies are
 * built once in Awake and reused across openings.
 */
using System.Collections.Generic;
using Common;
using CommonEcs;
using Unity.Entities;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The entry point of the zone link related user interface.
    /// </summary>
    public class ZoneLinkHandler : SignalHandlerAcademiaComponent
    {
        private const string INPUT_LAYER = "ZoneLinkInputLayer";

        [SerializeField] private ZoneLinkColors colors;

        private ZoneAssignmentType assignmentType;
        private ZoneLinkHandlerStrategy? currentStrategy;
        /// <summary>
        /// Sprite layer entities cached on the first opening and reused to hide and show those
        /// layers.
        /// </summary>
        private readonly SimpleList<Entity> layerEntities = new SimpleList<Entity>(4);

        /// <summary>
        /// One strategy per supported assignment type, all sharing the serialized colors.
        /// </summary>
        private readonly Dictionary<ZoneAssignmentType, ZoneLinkHandlerStrategy> strategyMap =
            new Dictionary<ZoneAssignmentType, ZoneLinkHandlerStrategy>(3);

        protected override void Awake()
        {
            base.Awake();

            strategyMap[ZoneAssignmentType.KITCHEN_TO_CAFETERIA] =
                new KitchenToCafeteriaZoneLinkStrategy(colors);
            strategyMap[ZoneAssignmentType.CLASSROOM_TO_CAFETERIA] =
                new CafeteriaToClassroomZoneLinkStrategy(colors);
            strategyMap[ZoneAssignmentType.CLASSROOM_TO_COMMON_AREA] =
                new CommonAreaToClassroomZoneLinkStrategy(colors);
            strategyMap[ZoneAssignmentType.CLASSROOMS_TO_PRINCIPALS_OFFICE] =
                new PrincipalsOfficeToClassroomZoneLinkStrategy(colors);

            AddSignalListener(GameSignals.OPEN_ZONE_LINK, OnOpen);

            AddSignalListener(GameSignals.CLOSE_ZONE_LINK, OnClose);

            AddSignalListener(GameSignals.APPLY_ZONE_LINK_MINI_PANELS_VISIBILITY, ApplyMiniPanelsVisibility);
        }

        private void OnOpen(Common.Signal.ISignalParameters parameters)
        {
            // Pushed first here and popped last in OnClose, so the two calls bracket the whole
            // session.
            InputLayerUtils.PushInputLayer(INPUT_LAYER);

            // The parameter arrives boxed in a ValueTypeWrapper; an assignment type without a map
            // entry makes the dictionary lookup throw.
            var assignmentTypeWrapper = (ValueTypeWrapper<ZoneAssignmentType>)parameters.GetParameter("ZoneAssignmentType")!;
            assignmentType = assignmentTypeWrapper.Value;

            currentStrategy = strategyMap[assignmentType];

            GetLayers();

            HideWorld();

            currentStrategy.Begin();
        }

        /// <summary>
        /// currentStrategy is null while closed, so nothing runs between sessions.
        /// </summary>
        private void Update()
        {
            currentStrategy?.Update();
        }

        private void OnClose(Common.Signal.ISignalParameters parameters)
        {
            // A close without a matching open is ignored.
            if (currentStrategy == null)
            {
                return;
            }

            // The strategy's views, colors and panels are cleared before the world layers come
            // back.
            currentStrategy.End();
            currentStrategy = null;

            ShowWorld();

            InputLayerUtils.PopInputLayer(INPUT_LAYER);
        }

        private void GetLayers()
        {
            if (layerEntities.Count > 0)
            {
                // Only get them once.
                return;
            }

            layerEntities.Add(GameQueries.GET_SPRITE_LAYER_ENTITY.Execute(new GetSpriteLayerEntity("Road")));
            layerEntities.Add(GameQueries.GET_SPRITE_LAYER_ENTITY.Execute(new GetSpriteLayerEntity("Floor")));
            layerEntities.Add(GameQueries.GET_SPRITE_LAYER_ENTITY.Execute(new GetSpriteLayerEntity("FloorTasks")));
            layerEntities.Add(GameQueries.GET_SPRITE_LAYER_ENTITY.Execute(new GetSpriteLayerEntity("Objects")));
            layerEntities.Add(GameQueries.GET_SPRITE_LAYER_ENTITY.Execute(new GetSpriteLayerEntity("Characters")));
        }

        /// <summary>
        /// Each element hidden here has a matching show in ShowWorld, so adding one to either side
        /// needs the other.
        /// </summary>
        private void HideWorld()
        {
            EntityManager entityManager = World.DefaultGameObjectInjectionWorld.EntityManager;

            // Hide most relevant layers to cleanness. We don't look into all the layers exhaustively for performance.
            for (int i = 0; i < layerEntities.Count; i++)
            {
                CommonEcs.Signal.Dispatch(entityManager, new SetSpriteLayerVesselsEnabled(layerEntities[i], false));
            }

            // Don't show debug layers for the road to keep it clean.
            CommonEcs.Signal.Dispatch(entityManager, new SetAllBitFlagRendererVisibility(2, false));

            // Hide character sprites.
            GameSignals.SET_CHARACTER_SPRITES_ENABLED.Dispatch(false);

            // Hide blinkers.
            GameSignals.SET_DURABILITY_BLINKERS_VISIBILITY_BY_BOOL.Dispatch(false);

            // Hide light overlay.
            GameSignals.HIDE_LIGHT_OVERLAY.Dispatch();

            GameSignals.SET_FLAGS_VISIBILITY.Dispatch(false);
        }

        private void ShowWorld()
        {
            EntityManager entityManager = World.DefaultGameObjectInjectionWorld.EntityManager;

            for (int i = 0; i < layerEntities.Count; i++)
            {
                CommonEcs.Signal.Dispatch(entityManager, new SetSpriteLayerVesselsEnabled(layerEntities[i], true));
            }

            CommonEcs.Signal.Dispatch(entityManager, new SetAllBitFlagRendererVisibility(2, true));

            // Show character sprites.
            GameSignals.SET_CHARACTER_SPRITES_ENABLED.Dispatch(true);

            // Show blinkers.
            GameSignals.SET_DURABILITY_BLINKERS_VISIBILITY_BY_BOOL.Dispatch(true);

            // Show light overlay.
            GameSignals.SHOW_LIGHT_OVERLAY.Dispatch();

            GameSignals.SET_FLAGS_VISIBILITY.Dispatch(true);
        }

        /// <summary>
        /// Relies on a strategy being open; currentStrategy is set only between OnOpen and OnClose.
        /// </summary>
        private void ApplyMiniPanelsVisibility(Common.Signal.ISignalParameters parameters)
        {
            currentStrategy!.ApplyMiniPanelsVisibility();
        }
    }
}
